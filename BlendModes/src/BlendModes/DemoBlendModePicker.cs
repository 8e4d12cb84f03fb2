/*
 * Demo UI that turns the child buttons into a blend mode selector. It writes the static
 * SelectedBlendMode, which DemoObject reads every frame, and highlights the selected button in
 * green.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

namespace BlendModes
{
	public class DemoBlendModePicker : MonoBehaviour
	{
		public static BlendMode SelectedBlendMode = BlendMode.ColorDodge;

		private void Start()
		{
			var buttons = new List<Button>(26);

			foreach(Transform t in transform)
			{
				if(t.GetComponent<Button>())
				{
					buttons.Add(t.GetComponent<Button>());
				}
			}

			// Assumes at least 26 child buttons, and button i stands for the blend mode with value
			// i.
			for(int i = 0; i < 26; i++)
			{
				// A copy per iteration, so each click lambda captures its own index.
				int ic = i;

				// Puts a space before every capital that does not start a word, so "ColorDodge"
				// becomes "Color Dodge".
				buttons[ic].GetComponentInChildren<Text>().text = Regex.Replace(((BlendMode)ic).ToString(), "(\\B[A-Z])", " $1");

				if((int)SelectedBlendMode == ic)
					buttons[ic].GetComponent<Image>().color = Color.green;

				buttons[ic].onClick.RemoveAllListeners();
				buttons[ic].onClick.AddListener(() =>
				{
					SelectedBlendMode = (BlendMode)ic;

					foreach(var b in buttons)
					{
						b.GetComponent<Image>().color = (b == buttons[ic])
							? Color.green : Color.white;
					}
				});
			}
		}
	}
}
