/*
 * Implements IPopUpMsg with an InitMessage that leaves its state and messages unused.
 */
using UnityEngine;
using UnityEngine.UI;


namespace RalriRen
{
    public class Cashier : MonoBehaviour, IPopUpMsg
    {
        public Cashier()
        {

        }



        public void InitMessage(WindowState state, params string[] msg)
        {
            
        }
    }
}
