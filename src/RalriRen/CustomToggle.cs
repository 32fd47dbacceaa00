/*
 * A two-state toggle that shows onState or offState, flips on Click or when IsOn is set to a
 * different value, and calls OnToggle after each flip. Start matches the visuals to the serialized
 * isOn and locks clicks if either state object is missing.
 */
using System;
using UnityEngine;

namespace RalriRen
{
    public class CustomToggle : MonoBehaviour, ICustomButton
    {
        public GameObject onState;
        public GameObject offState;

        [SerializeField]
        private bool isOn = false;
        private bool lockChangeState = false;
        public Action OnToggle;


        public bool IsOn
        {
            get
            {
                return this.isOn;
            }

            set
            {
                // Setting IsOn to its current value does nothing and raises no OnToggle; unlike
                // Click, the setter does not check lockChangeState.
                if (this.isOn != value)
                {
                    ChangeState();
                }
            }
        }

        void Start()
        {
            if (onState == null || offState == null)
            {
                Debug.LogError("Null State! :" + gameObject.name);
                lockChangeState = true;
            }
            else if (isOn)
            {
                onState.gameObject.SetActive(true);
                offState.gameObject.SetActive(false);
            }
            else
            {
                onState.gameObject.SetActive(false);
                offState.gameObject.SetActive(true);
            }
        }

        public void Click()
        {
            if (!lockChangeState)
            {
                ChangeState();
            }
        }

        private void ChangeState()
        {
            // The new state is the opposite of the old one, and OnToggle fires after isOn is
            // updated, so handlers read the new value.
            var wasOn = isOn;

            if (!wasOn)
            {
                offState.gameObject.SetActive(false);
                onState.gameObject.SetActive(true);
                isOn = true;
            }
            else if (wasOn)
            {
                onState.gameObject.SetActive(false);
                offState.gameObject.SetActive(true);
                isOn = false;
            }

            if (OnToggle != null)
            {
                OnToggle();
            }
        }
    }

}
