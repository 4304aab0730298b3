/*
 * Shows a shared confirmation dialogue before any of four Windows power actions. Start saves the
 * warning text's original content as a format template and wires the four action buttons to the
 * Prepare methods; each Prepare method opens the dialogue, fills the template with a phrase
 * describing its action and rebinds the Yes button to one native call. The No button drops
 * whatever action Yes held and hides the dialogue. Start must run before any Prepare call, because
 * the template is captured there.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WindowsPowerFunctions
{
    public class Example : MonoBehaviour
    {
        [SerializeField] private Button RebootButton;
        [SerializeField] private Button ShutdownButton;
        [SerializeField] private Button LogoffButton;
        [SerializeField] private Button LockWStationButton;

        [SerializeField] private Button YesButton;
        [SerializeField] private Button NoButton;

        [SerializeField] private GameObject ConfirmationDialogueParent;

        [SerializeField] private Text warningText;
        /// <summary>
        /// Keeps the untouched template, since each Prepare call overwrites warningText.text;
        /// formatting the already-filled text again would lose the {0} slot.
        /// </summary>
        private string oWarningText = "";

        void Start()
        {
            oWarningText = warningText.text;
            ShutdownButton.onClick.AddListener(() =>
            {
                PrepareShutdown();
            });

            RebootButton.onClick.AddListener(() =>
            {
                PrepareReboot();
            });

            LogoffButton.onClick.AddListener(() =>
            {
                PrepareLogoff();
            });

            LockWStationButton.onClick.AddListener(() =>
            {
                PrepareLockWorkStation();
            });

            NoButton.onClick.AddListener(() =>
            {
                YesButton.onClick.RemoveAllListeners();
                ConfirmationDialogueParent.SetActive(false);
            });
        }

        public void PrepareShutdown()
        {
            ConfirmationDialogueParent.SetActive(true);
            warningText.text = string.Format(oWarningText, "shutdown your system");
            // Clears the action bound by an earlier Prepare call, so Yes only ever runs the action
            // last shown in the dialogue.
            YesButton.onClick.RemoveAllListeners();
            YesButton.onClick.AddListener(() => WinRebootAndShutdown.DoWindowsShutdown());
        }

        public void PrepareReboot()
        {
            ConfirmationDialogueParent.SetActive(true);
            warningText.text = string.Format(oWarningText, "reboot your system");
            YesButton.onClick.RemoveAllListeners();
            YesButton.onClick.AddListener(() => WinRebootAndShutdown.DoWindowsReboot());
        }

        public void PrepareLogoff()
        {
            ConfirmationDialogueParent.SetActive(true);
            warningText.text = string.Format(oWarningText, "logoff the user");
            YesButton.onClick.RemoveAllListeners();
            YesButton.onClick.AddListener(() => WinRebootAndShutdown.DoWindowsLogoff());
        }

        public void PrepareLockWorkStation()
        {
            ConfirmationDialogueParent.SetActive(true);
            warningText.text = string.Format(oWarningText, "lock your work station");
            YesButton.onClick.RemoveAllListeners();
            // Locking returns control to the app afterwards, so this handler also unbinds itself
            // and hides the dialogue; the other actions end the session and leave it open.
            YesButton.onClick.AddListener(() =>
            {
                WinRebootAndShutdown.DoWindowsLockWorkStation();
                YesButton.onClick.RemoveAllListeners();
                ConfirmationDialogueParent.SetActive(false); //when return back from locked state, then hide the dialogue
            });
        }
    }
}
