using UnityEngine;
using System.Collections.Generic;

namespace Alrafen
{
    ///<summary> Clase abstracta encargada de definir los Estados (State) de una Maquina de Estado Finito (FSM) </summary>
    public abstract class FSMState
    {
        /// <summary>
        /// This maps transition ids to target state ids. Id 0 is reserved as "none" and is never
        /// stored.
        /// </summary>
        protected Dictionary<int /* transitionID */, int /* stateID */> _map = new Dictionary<int, int>();
        protected int _stateID;
        ///<summary> Propiedad encargada de devolver el Stateid del estado Actual.</summary>
        public int ID {
            // _stateID is never set in this class, so subclasses must assign it, and a value of 0
            // looks the same as a missing state.
            get { return _stateID; }
        }

        ///<summary> Método encargado de añadir una transición </summary>
        public void AddTransition(int transition, int id)
        {
            //Checks of NullTransition or NullState 
            if (transition == 0 || id == 0)
            {
                DebugLog.LogWarning("FSMState : Null transition not allowed");
                // A zero transition or a zero target is refused with a warning, because 0 means
                // "no transition".
                return;
            }

            //We Check we dont add an existing transition to the map
            if (_map.ContainsKey(transition))
            {
                DebugLog.LogWarning("FSMState ERROR: transition is already inside the map");
                // The first mapping for a transition wins. A later add is ignored and does not
                // replace it.
                return;
            }
            //add to the map
            _map.Add(transition, id);
            DebugLog.Log("Added : " + transition + " with ID : " + id);
        }
        ///<summary> Método encargado de eliminar la trasición dada de la tabla.</summary>
        public void DeleteTransition(int trans)
        {
            //Checks of NullTransition 
            if (trans == 0)
            {
                DebugLog.LogError("FSMState ERROR: NullFSMTransition is not allowed");
                return;
            }

            // If the state has the transition, we can delete it
            if (_map.ContainsKey(trans))
            {
                _map.Remove(trans);
                return;
            }

            DebugLog.LogError("FSMState ERROR: FSMTransition passed was not on this State´s List");
            return;
        }

        ///<summary> Método encargado de retornar el id del Estado, si la trasición no esta en la tabla, retorna 0. </summary>
        public int GetOutputState(int trans)
        {
            //Checks of NullTransition 
            if (trans == 0)
            {
                DebugLog.LogError("FSMState ERROR: NullFSMTransition is not allowed");
                return 0;
            }

            // If the transaition is in our table return the State ID
            if (_map.ContainsKey(trans))
            {
                // This returns the stored target state id, which is never 0 because AddTransition
                // refuses 0.
                return _map[trans];
            }
            //else we return 0 
            DebugLog.LogError("FSMState ERROR: " + trans + " FSMTransition passed to the State was not on the list");
            // Returning 0 tells the caller the transition is not known, and PerformTransition
            // treats it as a failure.
            return 0;
        }

        //GAME PAUSE HANDLER
        ///<summary> Método virtual encargado de de manejar las pausas de la maquina FSM. </summary>
        public virtual void OnPausePushed() { }

        ///<summary> Método virtual encargado de de manejar las pausas de la maquina FSM. </summary>
        public virtual void OnPauseOut() { }


        ///<summary> Método abstracto encargado de de llamar las acciones del estado al inicializar.</summary>
        public abstract void ActOnInit();

        ///<summary> Método abstracto encargado de chequear si hubo transición</summary>
        public abstract void Reason();

        ///<summary> Método abstracto encargado de llamar las acciones del estado </summary>
        public abstract void Act();

        ///<summary> Método abstracto encargado de llamar las acciones al finalizar las acciones del estado pasado.</summary>
        public abstract void ActOnEnd();
    } 
}
