/*
 * Runs the device-code style of sign-in. The API client's message text is parsed for a URL and a
 * code, the code is shown to the user, and the URL can be opened with the button. Once loaded, the
 * window calls App.WaitForSignIn with itself as the dialogue. It closes only when that call
 * returns true.
 */
using Evvovex.Revit.Views.BaseTypes;
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
namespace Evvovex.Revit.Views {
    /// <summary>
    /// Interaction logic for SignInDialog_OAuth.xaml
    /// </summary>
    public partial class SignInDialog_OAuth : BaseWindow, APIClient.IDialogue {
        public string SignInUrl { get; set; } = string.Empty;
        public string SignInCode { get; set; } = string.Empty;
        /// <summary>
        /// Greedy groups: the URL is the text between "page " and the last " and", and the code is
        /// the text between "code " and the last " to".
        /// </summary>
        private Regex _urlFinder = new Regex(@"page\s(?<url>.+)\sand");
        private Regex _codeFinder = new Regex(@"code\s(?<code>.+)\sto");

        public SignInDialog_OAuth() {
            InitializeComponent();
            // SignInCode is still empty here, so the code box starts blank until Show finds a
            // code.
            singInCode.Text = SignInCode;
        }

        public void Show(string message, bool append = false) {
            var urlMatch = _urlFinder.Match(message);
            if (urlMatch.Success) {
                var url = urlMatch.Groups["url"].Value;

                var codeMatch = _codeFinder.Match(message);
                // State changes and the button is enabled only when both the URL and the code are
                // found in the same message.
                if (codeMatch.Success) {
                    var code = codeMatch.Groups["code"].Value;
                    // Queued on the dispatcher because Show may be called off the UI thread.
                    this.Dispatcher.InvokeAsync(() => {
                        SignInUrl = url;
                        SignInCode = code;
                        singInCode.Text = SignInCode;
                        singInButton.IsEnabled = true;
                    });
                }
            }
        }

        public void Show(Exception e) {
            this.Dispatcher.InvokeAsync(() => {
                App.ShowError(e.Message + "\n" + e.StackTrace);
            });
        }

        public new void Hide() {
            this.Dispatcher.InvokeAsync(() => {
                base.Hide();
            });
        }

        private void signInButton_Click(object sender, RoutedEventArgs e) {
            if (SignInUrl != null) {
                Process.Start(SignInUrl);
            }
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e) {
            // A false result leaves the window open.
            if (await App.WaitForSignIn(this)) {
                Close();
            }
        }
    }
}
