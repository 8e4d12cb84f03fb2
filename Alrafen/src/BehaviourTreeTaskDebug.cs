/*
 * Collects the MonoBehaviours on its own game object, sets text colours for caption, component and
 * info styles, and flips a show flag when Space is pressed while the game is in debug mode.
 */
using System.Collections.Generic;
using Alrafen;
using UnityEngine;

namespace Alrafen
{
    [AddComponentMenu("Alrafen/Managers/AI/Components/BehaviourTreeTaskDebug")]
    public class BehaviourTreeTaskDebug : MonoBehaviour
    {
        private const int fontSize = 12;

        public float width = 180;

        public int xOffset = 0;
        public int yOffset = 0;

        private GUIStyle styleCaption = new GUIStyle();
        private GUIStyle styleComponent = new GUIStyle();
        private GUIStyle styleInfo = new GUIStyle();

        private List<MonoBehaviour> components;
        private bool show = false;

        /// <summary>
        /// Reset and Start both run Setup, so the component list and styles are rebuilt in the
        /// editor and again when play starts.
        /// </summary>
        protected void Reset()
        {
            Setup();
        }

        protected void Setup()
        {
            MonoBehaviour[] components = gameObject.GetComponents<MonoBehaviour>();
            // The list is sized to the array and holds this component too, since GetComponents
            // returns every MonoBehaviour on the object.
            this.components = new List<MonoBehaviour>(components.Length);
            this.components.AddRange(components);
            styleCaption.normal.textColor = Color.green;
            styleComponent.normal.textColor = new Color(1f, 0.5f, 0f);
            styleInfo.normal.textColor = Color.white;

            // Setup always leaves the view hidden, so every Start or Reset begins with show false.
            show = false;
        }

        protected void Start()
        {
            Setup();
        }

        void OnBecameVisible()
        {
        }

        void OnBecameInvisible()
        {
        }


        protected void Update()
        {
            // Each press of Space flips show once, however long it is held.
            if (Game.DebugMode && Input.GetKeyDown(KeyCode.Space))
            {
                show = !show;
            }
        }
    }
}
