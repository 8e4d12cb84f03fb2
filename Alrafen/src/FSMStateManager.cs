using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alrafen
{
    ///<summary> Clase abstracta encargada de definir una Maquina de Estado Finito o FSM.</summary>
    public abstract class FSMStateManager : MonoBehaviour
    {
        //HERE TO CREATE A LIST FOR THE STATES AND CURRENT STATE

        private List<FSMState> _fsmStates;
        private int _currentStateID;
        private FSMState _currentState;
        private bool _firstStateInitPending;

        /// <summary>
        /// The list is built in the constructor so AddState works even before Awake has run.
        /// </summary>
        public FSMStateManager()
        {
            _fsmStates = new List<FSMState>();
        }
        //Awake, if is our manager or is a copy
        protected virtual void Awake()
        {
            // The first instance to wake becomes the static FSMmanager. Later ones destroy only
            // this component, not their GameObject.
            if (FSMmanager == null)
                FSMmanager = this;
             else
                Destroy(this, 0f);
        }
        protected virtual void Start() {
            // Transitions can be requested through Notifications<int> with the event
            // "OnPerformTransition", so callers do not need a reference to the manager.
            Notifications<int>.AddListener("OnPerformTransition", PerformTransitionListener);
        }
        //Update and all internal functions
        protected virtual void Update() {
            // Update uses _currentState without a null check, so at least one state must be added
            // before the first frame. Nothing runs until the first state's ActOnInit has run.
            if (_firstStateInitPending)
                return;
            _currentState.Act();
            _currentState.Reason();
        }
        ///<summary> Método de Manager utilizado para eliminar el listener de transiciones </summary>
        protected virtual void OnDestroy() {
            Notifications<int>.RemoveListener("OnPerformTransition", PerformTransitionListener);

        }

        ///<summary> Método encargado de añadir un estado a los estados </summary>
        public void AddState(FSMState fsmState)
        {
            //Si es el primer estado al current el primero
            if (_fsmStates.Count == 0)
            {
                _fsmStates.Add(fsmState);
                DebugLog.Log("Primer estado en current  " + fsmState);
                _currentState = fsmState;
                _currentStateID = fsmState.ID;
                // ActOnInit for the first state runs one frame later, so the rest of the states
                // can be added in the same frame before it starts.
                _firstStateInitPending = true;
                StartCoroutine(ActOnInitFirstState());
                return;
            }
            //si el estado ya esta en la lista
            foreach (FSMState state in _fsmStates)
            {
                // States are unique by ID. A second state with the same ID is refused and the
                // first one stays.
                if (state.ID == fsmState.ID)
                {
                    DebugLog.LogError("FSM ERROR: Trying to add a state that was already inside the list");
                    return;
                }
            }
            //si no
            _fsmStates.Add(fsmState);
        }
        // Executes Act On init from the first state - called just by the first state - it has a delay
        private IEnumerator ActOnInitFirstState()
        {
            yield return 1;
            _currentState.ActOnInit();
            _firstStateInitPending = false;
        }


        ///<summary> Método encargado de eliminar un estado de los estados </summary>
        public void DeleteState(int fsmState)
        {
            //Chequeo que el estado es permitido
            if (fsmState == 0)
            {
                DebugLog.LogError("FSM ERROR: bull id is not allowed");
                return;
            }

            foreach (FSMState state in _fsmStates)
            {
                if (state.ID == fsmState)
                {
                    // The loop returns straight after the Remove, so the list is never iterated
                    // again after it changes.
                    _fsmStates.Remove(state);
                    return;
                }
            }

            DebugLog.LogError("FSM ERROR: The state passed was not on the list. Impossible to delete it");
            return;
        }



        ///<summary> Método encargado de hacer el cambio de estado utilizando la transición pasada por argumento. </summary>
        public bool PerformTransition(int transition)
        {
            if (transition == 0)
            {
                DebugLog.LogError("FSM ERROR: Null transition is not allowed");
                return false;
            }

            //Ceck current stage and get Target state for transition
            int id = _currentState.GetOutputState(transition);

            if (id == 0)
            {
                DebugLog.LogError("FSM ERROR: Current State (" + _currentState + ") does not have a target state " + "for this transition " + transition);
                return false;
            }
            // If no registered state has the target ID, nothing changes and the method returns
            // false.
            //Update the currentStateID and go to execute Actions
            foreach (FSMState state in _fsmStates)
            {
                //find state in array
                if (state.ID == id)
                {
                    _currentStateID = id;

                    // Do the post processing of the state before setting the new one
                    _currentState.ActOnEnd();

                    // Change the CurrentState to the new state
                    _currentState = state;

                    // The order is ActOnEnd on the old state, then the swap, then ActOnInit on the
                    // new one. A transition to the same state still runs both calls.
                    _currentState.ActOnInit();
                    return true;
                }
            }

            return false;
        }
        private void PerformTransitionListener(int transition)
        {
            PerformTransition(transition);
        }

        ///<summary> Propiedad encargada de devolver el Stateid del estado Actual.</summary>
        public int CurrentStateID {
            get { return _currentStateID; }
        }
        ///<summary> Propiedad encargada de devolver el objeto del estado Actual.</summary>
        public FSMState CurrentState {
            get { return _currentState; }
        }

        /// <summary>
        /// This is set by the first Awake and is never cleared in OnDestroy.
        /// </summary>
        public static FSMStateManager FSMmanager;
    } 
}
