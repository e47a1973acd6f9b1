/*
 * Collects a username and password and passes them to App.WaitForSignIn, with this window acting
 * as the dialogue that reports messages and errors. The message and hide methods queue their work
 * on the window's dispatcher, so they can be called from other threads. The sign-in button is
 * enabled only while both boxes hold text other than whitespace.
 */
using Evvovex.APIClient;
using Evvovex.Revit.Views.BaseTypes;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Evvovex.Revit.Views {
    /// <summary>
    /// Interaction logic for SignInDialog_Basic.xaml
    /// </summary>
    public partial class SignInDialog_Basic : BaseWindow, IDialogue {
        public SignInDialog_Basic() {
            InitializeComponent();
            usernameBox.Focus();
        }

        /// <summary>
        /// The append flag is ignored, and every message is shown as an error.
        /// </summary>
        public void Show(string message, bool append = false) {
            this.Dispatcher.InvokeAsync(() => {
                App.ShowError(message);
            });
        }

        public void Show(Exception e) {
            this.Dispatcher.InvokeAsync(() => {
                App.ShowError(e.Message + "\n" + e.StackTrace);
            });
        }

        /// <summary>
        /// Hides base.Hide so that the call is queued on the UI thread instead of running on the
        /// caller's thread.
        /// </summary>
        public new void Hide() {
            this.Dispatcher.InvokeAsync(() => {
                base.Hide();
            });
        }

        private void usernameBox_TextChanged(object sender, TextChangedEventArgs e) {
            // The button needs both boxes filled.
            singInButton.IsEnabled = !String.IsNullOrWhiteSpace((sender as TextBox).Text) && !String.IsNullOrWhiteSpace(passwordBox.Password);
        }

        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e) {
            singInButton.IsEnabled = !String.IsNullOrWhiteSpace(usernameBox.Text) && !String.IsNullOrWhiteSpace((sender as PasswordBox).Password);
        }

        private async void singInButton_Click(object sender, RoutedEventArgs e) {
            singInButton.IsEnabled = false;
            uploadProgress.Visibility = Visibility.Visible;
            // The window closes once the sign-in call returns, whatever its result.
            await App.WaitForSignIn(this, usernameBox.Text, passwordBox.Password);
            Close();
        }
    }
}
