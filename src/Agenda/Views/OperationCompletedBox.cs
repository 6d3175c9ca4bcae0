using Agenda.Operations;
using Agenda.Sound;

namespace Agenda.Views
{
    /// <summary>
    /// Message box telling the outcome of a finished operation. Confirming it resolves the
    /// operation, so the outcome applies once the player has read it. The voice of the outcome is
    /// queued when the box is set up, and its OK plays the matching dismiss sound.
    /// </summary>
    public class OperationCompletedBox : MessageBox
    {
        public void Setup(Operation operation)
        {
            bool isSuccess = operation.SelectedOutcome.IsSuccess;
            Image.sprite = isSuccess ? operation.SuccessImage : operation.FailImage;
            Image.enabled = Image.sprite != null;
            if (isSuccess)
            {
                SoundBridge.Instance.PlayOperationSuccessful();
            }
            else
            {
                SoundBridge.Instance.PlayOperationFailed();
            }

            // Added before MessageBox.Start adds the pop, so the operation resolves first. A second
            // box for the same operation finds it resolved and destroyed.
            OkButton.onClick.AddListener(() =>
            {
                if (isSuccess)
                {
                    SoundBridge.Instance.PlayDismissSuccess();
                }
                else
                {
                    SoundBridge.Instance.PlayDismissFail();
                }
                if (operation != null && operation.IsFinished)
                {
                    operation.Resolve();
                }
            });
        }
    }
}
