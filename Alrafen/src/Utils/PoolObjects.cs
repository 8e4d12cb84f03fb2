/*
 * Makes Init's fixed count of instances from prefabs picked by weight and hands them out from a
 * free list, oldest first. ReleaseObject hides an instance and puts it back only if this pool made
 * it and it is not already free. Every instance starts inactive, and DeInit destroys all that were
 * made and empties both lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alrafen.Utils
{
	/// <summary>
	/// A fixed set of instances made up front and handed out while free. An empty pool answers
	/// null unless it was made able to grow.
	/// </summary>
	public class PoolObjects<T> where T : Object
	{
		private int _size;
		private T[] _prefabs;
		private float[] _weights;
		private bool _canGrow;
		/// <summary>
		/// _objects holds every instance made, free or handed out; _free holds only those that can
		/// be handed out.
		/// </summary>
		private List<T> _objects = new List<T>();
		private List<T> _free = new List<T>();

		public PoolObjects(int size, T prefab, bool canGrow = false) : this(size, new T[] { prefab }, new float[] { 1f }, canGrow)
		{
		}

		public PoolObjects(int size, T[] prefabs, float[] weights, bool canGrow = false)
		{
			_size = size;
			_prefabs = prefabs;
			_canGrow = canGrow;

			// The weights are normalised to sum 1, as DiceWithWeights expects.
			float total = 0;
			for (int i = 0; i < weights.Length; i++)
			{
				total += weights[i];
			}
			_weights = new float[weights.Length];
			for (int i = 0; i < weights.Length; i++)
			{
				// E.g. weights 2 and 6 become 0.25 and 0.75.
				_weights[i] = weights[i] / total;
			}
		}

		public void Init()
		{
			for (int i = 0; i < _size; i++)
			{
				_free.Add(Create());
			}
		}

		public T GetObject(bool activate = true)
		{
			T obj;
			if (_free.Count > 0)
			{
				obj = _free[0];
				_free.RemoveAt(0);
			}
			else if (_canGrow)
			{
				obj = Create();
			}
			else
			{
				return null;
			}

			if (activate)
			{
				GameObjectOf(obj).SetActive(true);
			}
			return obj;
		}

		public void ReleaseObject(T obj)
		{
			GameObjectOf(obj).SetActive(false);
			if (_objects.Contains(obj) && !_free.Contains(obj))
			{
				_free.Add(obj);
			}
		}

		public void DeInit()
		{
			foreach (T obj in _objects)
			{
				if (obj != null)
				{
					Object.Destroy(GameObjectOf(obj));
				}
			}
			_objects.Clear();
			_free.Clear();
		}

		private T Create()
		{
			T prefab = _prefabs[RandomHelper.DiceWithWeights(_weights)];
			T obj = Object.Instantiate(prefab);
			GameObjectOf(obj).SetActive(false);
			_objects.Add(obj);
			return obj;
		}

		private static GameObject GameObjectOf(T obj)
		{
			GameObject go = obj as GameObject;
			// A component is reached through its GameObject, so T must be a GameObject or a
			// Component.
			return go != null ? go : ((Component)(Object)obj).gameObject;
		}
	}
}
