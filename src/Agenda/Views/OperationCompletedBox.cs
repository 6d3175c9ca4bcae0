using Agenda.Operations;

namespace Agenda.Views
{
    /// <summary>
    /// Message box telling the outcome of a finished operation. Confirming it resolves the
    /// operation, so the outcome applies once the player has read it.
    /// </summary>
    public class OperationCompletedBox : MessageBox
    {
        public void Setup(Operation operation)
        {
            Image.sprite = operation.SelectedOutcome.IsSuccess ? operation.SuccessImage : operation.FailImage;
            Image.enabled = Image.sprite != null;

            // Added before MessageBox.Start adds the pop, so the operation resolves first. A second
            // box for the same operation finds it resolved and destroyed.
            OkButton.onClick.AddListener(() =>
            {
                if (operation != null && operation.IsFinished)
                {
                    operation.Resolve();
                }
            });
        }
    }
}
