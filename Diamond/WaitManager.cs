/*
 * Runs a Waiting window on a background STA thread with its own dispatcher loop, so the window
 * stays responsive while the calling thread works. The constructor starts that thread and blocks
 * on a reset event until the window has been shown. ShowMessage and EndWaiting then queue the text
 * change or the close onto the window's thread through BeginInvoke.
 */
using System.Threading;
using System.Windows.Threading;
using System.Windows.Forms;

namespace Diamond
{
    public class WaitManager
    {
        private Waiting tempWindow;
        private readonly Thread waitingThread;
        private readonly ManualResetEvent mre = new ManualResetEvent(false);

        public WaitManager()
        {
            this.waitingThread = new Thread(() =>
            {
                this.tempWindow = new Waiting();
                this.tempWindow.Show();
                this.mre.Set();
                Dispatcher.Run();
            });

            this.waitingThread.SetApartmentState(ApartmentState.STA);
            this.waitingThread.IsBackground = true;
            this.StartWaiting();
            // Waiting here means tempWindow is set before the constructor returns.
            this.mre.WaitOne();
        }

        public void EndWaiting()
        {
            if (this.tempWindow == null)
                return;

            this.tempWindow.Dispatcher.BeginInvoke(new MethodInvoker(() =>
            {
                this.tempWindow.Close();
            }));
        }

        public void ShowMessage(string msg)
        {
            if (this.tempWindow == null)
                return;

            this.tempWindow.Dispatcher.BeginInvoke(new MethodInvoker(() =>
            {
                this.tempWindow.ProgressText = msg;
            }));
        }

        public void StartWaiting()
        {
            this.waitingThread.Start();
        }
    }
}
