/*
 * Contract for a dialogue that shows a message or exception, then hides.
 */
using System;

namespace Evvovex.APIClient
{
  /// <summary>
  /// Generic dialogue.
  /// </summary>
  public interface IDialogue
  {
    void Show(string message, bool append = false);
    void Show(Exception e);
    void Hide();
  }
}
