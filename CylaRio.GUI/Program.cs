/*
 * Starts the Windows Forms application as a single instance, guarded by a named mutex keyed on the
 * product name. A second launch that carries an argument forwards it over a named pipe to the
 * running instance and ends; a second launch without one shows an already-running form. The first
 * instance upgrades stored settings once if they are flagged, then runs the splash form with the
 * optional argument. Exceptions from the UI thread and from other threads all go to one routine
 * that logs them, shows an error box and exits.
 */
using System;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO.Pipes;
using System.IO;
using CylaRio.GUI.Properties;

namespace CylaRio.GUI
{
    static class Program
    {
        /// <summary>
        /// Shared by ExceptionHandler to record the message and stack trace before the error box
        /// appears.
        /// </summary>
        private static NLog.Logger log = NLog.LogManager.GetLogger("UIUtils");

        /// <summary>
        /// Extension method that runs the action on the thread that owns the control's handle;
        /// Invoke blocks the caller until the action has finished there.
        /// </summary>
        public static void InvokeIfRequired(this Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        ///     The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {

            Thread.CurrentThread.Name = "oUI";

            Application.ThreadException +=
                CatchAllExceptionHandler;

            // CatchException sends UI-thread exceptions to the ThreadException handler registered
            // above instead of letting them escape.
            Application.SetUnhandledExceptionMode(
                UnhandledExceptionMode.CatchException
                );

            // Exceptions from threads other than the UI thread reach this event instead.
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CatchAllUnhandledExceptionHandler);

            string clickedLink = null;

            // Only the first argument is used; any further ones are ignored.
            if (args.Length > 0)
            {
                clickedLink = args[0];
            }

            // isNew is true only when this call created the mutex, and only then does this process
            // own it; a second process just checks the flag.
            using (Mutex mutex = new Mutex(true, Application.ProductName, out bool isNew))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                if (!isNew)
                {
                    if (clickedLink != null)
                    {
                        // schick die Nummer an die bereits laufende Instanz
                        NamedPipeClientStream npcs = new NamedPipeClientStream("pridaniaCLIENTPipeToSingleton");

                        // Connect without a timeout waits until the running instance offers the
                        // pipe.
                        npcs.Connect();
                        StreamWriter sw = new StreamWriter(npcs)
                        {
                            AutoFlush = true
                        };

                        // The link goes out as one newline-terminated line, and AutoFlush writes
                        // it before the writer and pipe are closed.
                        sw.WriteLine(clickedLink);
                        sw.Close();
                        npcs.Close();
                    }
                    else
                    {
                        // «already running» - Meldung 
                        Application.Run(new AlreadyRunning());

                    }
                }
                else 
                {
                    // Einstellungen hochziehen falls nötig
                    if (Properties.Settings.Default.SettingsNeedUpgrade)
                    {
                        // If Upgrade throws, the finally block still clears the flag, so a failing
                        // upgrade is not retried on every start.
                        try
                        {
                            Properties.Settings.Default.Upgrade();
                            Properties.Settings.Default.Reload();
                        }
                        catch (Exception)
                        {
                            // Fail quietly
                        }
                        finally
                        {
                            Properties.Settings.Default.SettingsNeedUpgrade =
                                false;
                            Properties.Settings.Default.Save();
                        }
                    }

                    // Run blocks until the splash form's message loop ends, so the mutex marks the
                    // instance as running for the whole session.
                    Application.Run(new StartSplash(clickedLink));
                    mutex.ReleaseMutex();
                }

            }
        }

        // Handler for unexpected exceptions from any thread.
        private static void ExceptionHandler(Exception e)
          {
            // The finally block calls Exit even if logging or showing the box throws.
            try
            {
                // This exception is set to null when we have
                // caught an unhandled UnhandledException, but
                // not the actual exception object. If this is
                // the case, we simply show the exception box,
                // without any details about the error.
                if (e == null)
                {
                    MessageBox.Show(
                      "Es ist ein unerwarteter Fehler aufgetreten.\nDie Anwendung muss automatisch beendet werden, kann aber von Ihnen im Anschluss direkt neu gestartet werden.",
                      "Unerwarteter Fehler",
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Error
                      );
                }
                else
                {
                    // Message and stack trace are joined with no separator.
                    log.Debug("Error: " + e.Message + e.StackTrace);
                    MessageBox.Show(
                        "Es ist ein unerwarteter Fehler aufgetreten.\nDie Anwendung muss automatisch beendet werden, kann aber von Ihnen im Anschluss direkt neu gestartet werden.\nWenn möglich, kontaktieren Sie uns bitte\n\n via www.pridania.io. Melden Sie diese Fehlermeldung: \n\n" + e.Message,
                        "Unerwarteter Fehler",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                        );
                }
            }
            finally
            {
                Application.Exit();
            }
        }

        // Catch unhandled exceptions in all other threads
        private static void CatchAllUnhandledExceptionHandler(
          object sender,
          UnhandledExceptionEventArgs e
          )
        {
            try
            {
                // ExceptionObject is typed object and may not be an Exception; a failed cast lands
                // in the catch, which shows the box without details.
                Exception ex = (Exception)e.ExceptionObject;
                ExceptionHandler(ex);
            }
            // If casting the Exception object fails, we still want to
            // display a nice error message for the user.
            catch (Exception)
            {
                ExceptionHandler(null);
            }
        }

        // Catch exceptions in the 'main' (UI) thread
        private static void CatchAllExceptionHandler(
          object sender,
          ThreadExceptionEventArgs e
          )
        {
            // Exceptions raised on the UI thread arrive here because of CatchException mode.
            ExceptionHandler(e.Exception);
        }
    }
}
