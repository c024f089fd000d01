/*
 * Starts the application by showing a startup screen, hooking crash reporting and setting up
 * product licensing. It then either runs a validation pass and returns without a main window, or
 * lets the VAC controller handle the command-line arguments and opens the ConnectionWindow. On
 * exit it closes licensing and sets the process exit code from whether the last design passed.
 * Unhandled exceptions from the dispatcher and from the AppDomain share one path that reports the
 * crash and ends the process with -1.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using IXRARIX.Licensing;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Utilities;
using IXRARIX.UI.Validation;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.Validation;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            var startup=new StartupUI<Change>("VAConnect");
            if (CrashHandler.HandleCrashes())
            {
                // The two handlers are attached only when CrashHandler.HandleCrashes returns true;
                // otherwise unhandled exceptions take the default route.
                Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledExceptionEventHandler;
            }
            // Shut down only when requested explicitly.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            UIAssignment.SetUI();

            #region Licensing
            DateTime releaseDate = new DateTime(2024, 5, 15);
            Product.Construct(IXRARIXProduct.VX, "VAConnect", 7, "7.00.0005", releaseDate, "4B85");
            #endregion
            #region Processing
            // Licensing runs before the validation check, so it runs for both startup paths; the
            // commercial startup callback is skipped only when the first argument is an XML file
            // that VAC.XML_Processing accepts.
            VAC.License(e.Args, LicensingServices.CommercialStartup);

            // In validation mode the startup screen closes, the controller starts with no
            // arguments under a ValidationUI, and the method returns without creating a main
            // window.
            if (Validator.Process.WantValidationMode(e.Args))
            {
                startup.Close();
                VAC.Controller.SetUI(ValidationUI.Instance);
                VAC.Controller.Startup(null);
                ValidationActions.AddCommands();
                Validator.Process.RunValidation(VAC.ProductName, ValidationActions.Open, VAC.FileExtension, ".xml", VAConnect.VAC.LEGACY_BP, VAConnect.VAC.LEGACY_ST);
                return;
            }

            VAC.Controller.SetUI(startup);
            var launchAction = VAC.Controller.Startup(e.Args);
            if (launchAction == LaunchAction.Exit)
            {
                // Because ShutdownMode is explicit, this call is what ends the application when
                // startup decides to exit.
                Shutdown();
            }
            else
            {
                startup.Close();

                // The startup screen is closed first, but its Reader is still handed to the main
                // window.
                var ui = new ConnectionWindow(startup.Reader);
                MainWindow = ui;
                MainWindow.Show();
                LicensingServices.ShowStartupUI(ui);
            }
            #endregion
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            LicensingServices.OnExit();
            // The exit code is 0 only when LastDesignWasGood is true; VAC sets that flag only in
            // embedded mode, so stand-alone runs exit with -1.
            Environment.ExitCode = VAC.Controller.LastDesignWasGood ? 0 : -1;
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            SendCrashReport(e.Exception);
        }
        private void OnUnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception, and in that case null is reported.
            SendCrashReport(e.ExceptionObject as Exception);
        }
        private void SendCrashReport(Exception e)
        {
            // Detaching the dispatcher handler first stops an exception thrown during reporting
            // from coming back into this method through the dispatcher.
            Current.DispatcherUnhandledException -= OnDispatcherUnhandledException;
            VAC.Controller.ReportCrash(e);
            Environment.Exit(-1);
        }
    }
}
