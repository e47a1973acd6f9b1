/*
 * Writes dialogue messages to standard output through one lazily created shared instance, which
 * the static Show and ShowException helpers route to; exceptions print as their ToString text and
 * Hide does nothing.
 */
namespace Evvovex.APIClient
{
    public class ConsoleDialogue : IDialogue
    {
        private static ConsoleDialogue _instance;

        /// <summary>
        /// The append flag is ignored, so every message goes out as its own line.
        /// </summary>
        public void Show(string message, bool append = false)
        {
            System.Console.WriteLine(message);
        }

        public static ConsoleDialogue Instance
        {
            get
            {
                // The instance is created on first access and then reused by both static helpers.
                if (_instance == null)
                {
                    _instance = new ConsoleDialogue();
                }
                return _instance;
            }
        }

        public static void Show(string message)
        {
            Instance.Show(message, false);
        }

        public void Show(System.Exception e)
        {
            Show(e.ToString());
        }

        /// <summary>
        /// Show the exception.
        /// </summary>
        public static void ShowException(System.Exception e)
        {
            Instance.Show(e);
        }
        
        public void Hide() { }
    }
}
