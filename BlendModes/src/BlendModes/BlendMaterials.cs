/*
 * Creates blend mode materials and caches them by object type, render mode and blend mode. Unless
 * a shader is passed, the shader is loaded from Resources by a path built from object type and
 * render mode, and the blend mode is chosen by enabling a shader keyword.
 */
using System.Collections.Generic;

using UnityEngine;

namespace BlendModes
{
	/// <summary>
	/// Cache entry: the three settings act as the key and Material is the value.
	/// </summary>
	public struct BlendMaterial
	{
		public Material Material;
		public ObjectType ObjectType;
		public RenderMode RenderMode;
		public BlendMode BlendMode;

		public BlendMaterial(ObjectType objectType, RenderMode renderMode, BlendMode blendMode)
		{
			Material = null;
			ObjectType = objectType;
			RenderMode = renderMode;
			BlendMode = blendMode;
		}

		public bool IsEqual(BlendMaterial mat)
		{
			// Compares only the settings, not Material, so a new entry can be matched against
			// cached ones.
			return (mat.ObjectType == ObjectType && mat.RenderMode == RenderMode && mat.BlendMode == BlendMode);
		}
	}

	public static class BlendMaterials
	{
		/// <summary>
		/// The shown code only adds entries and never removes them.
		/// </summary>
		static List<BlendMaterial> cachedMaterials = new List<BlendMaterial>();

		public static Material GetMaterial(ObjectType objectType, RenderMode renderMode = RenderMode.Grab, BlendMode blendMode = BlendMode.Normal, Shader shader = null)
		{
			// Disable Framebuffer render mode in editor
			if(Application.isEditor && renderMode == RenderMode.Framebuffer)
				renderMode = RenderMode.Grab;

			BlendMaterial blendMaterial = new BlendMaterial(objectType, renderMode, blendMode);

			// Reuse a cached material for the same settings
			if (objectType != ObjectType.MeshDefault && objectType != ObjectType.ParticleDefault)
			{
				if(cachedMaterials.Exists(m => m.IsEqual(blendMaterial)))
				{
					return cachedMaterials.Find (m => m.IsEqual(blendMaterial)).Material;
				}
			}

			// Example: ObjectType.MeshDefault with RenderMode.Grab loads
			// "BlendModes/MeshDefault/Grab", and BlendMode.Normal enables the keyword "BmNormal".
			Material material = new Material(shader ? shader : Resources.Load<Shader>(string.Format ("BlendModes/{0}/{1}", objectType, renderMode)));
			// HideAndDontSave keeps the material out of the hierarchy and out of saved scenes.
			material.hideFlags = HideFlags.HideAndDontSave;
			material.EnableKeyword ("Bm" + blendMode.ToString ());
		
			blendMaterial.Material = material;
			cachedMaterials.Add(blendMaterial);

			return material;
		}
	}
}
