/*
 * Keeps a SwitchButton in step with the AudioManager's mute state. On every enable, it first sets
 * the button from the current audio state and then subscribes to its callbacks. The button's off
 * callback mutes all audio and its on callback plays all audio, and both handlers are removed on
 * disable.
 */
using RalriRen;
using UnityEngine;

namespace RalriRen
{
    public class SoundSwitch : MonoBehaviour
    {
        [SerializeField]
        private SwitchButton button;

        /// <summary>
        /// Only PlayAll and MuteAll are mapped. Any other audio state leaves the button as it was.
        /// </summary>
        private void InitButton()
        {
            if (Singleton<AudioManager>.Instance.State == AudioState.PlayAll)
            {
                button.SetOnState(true);
            }
            else if (Singleton<AudioManager>.Instance.State == AudioState.MuteAll)
            {
                button.SetOnState(false);
            }
        }

        private void OnEnable()
        {
            InitButton();

            // Subscribes after InitButton. SetOnState raises no callbacks, so syncing the button
            // does not write the state back to the AudioManager.
            button.OnSetOffState += SetOff;
            button.OnSetOnState += SetOn;
        }

        private void OnDisable()
        {
            button.OnSetOffState -= SetOff;
            button.OnSetOnState -= SetOn;
        }


        private void SetOff()
        {
            Singleton<AudioManager>.Instance.State = AudioState.MuteAll;
        }

        private void SetOn()
        {
            Singleton<AudioManager>.Instance.State = AudioState.PlayAll;
        }
    }
}
