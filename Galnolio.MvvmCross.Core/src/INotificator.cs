/*
 * Contract for showing alert dialogs, from a plain message to dialogs with cancel and accept
 * buttons or any set of buttons. It also covers text-input alerts that report the entered text
 * through a callback. The overloads differ only in which of title, button labels and actions are
 * given.
 */
using System;
using System.Collections.Generic;

namespace Galnolio.MvvmCross.Core
{
  public interface INotificator
  {
    void ShowAlert(string message);
    void ShowAlert(string title, string message);
    void ShowAlert(string title, string message, string btnCancel, Action cancelAction);
    void ShowAlert(string title, string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction);
    /// <summary>
    /// Each entry in buttons pairs a label with the action it runs; positive and negative are
    /// optional extra buttons given as a label and an action.
    /// </summary>
    void ShowAlert(
      string title, 
      string message, 
      Dictionary<string, Action> buttons,
      Tuple<string, Action> positive = null,
      Tuple<string, Action> negative = null);
    void ShowAlert(string message, string btnCancel, Action cancelAction);
    void ShowAlert(string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction);

    void ShowTextAlert(string message, Action<string> textChanged, string textHint = null);

    void ShowTextAlert(string title, string message, Action<string> textChanged, string textHint = null);

    void ShowTextAlert(string title, string message, string btnCancel, Action cancelAction, Action<string> textChanged, string textHint = null);

    void ShowTextAlert(string title, string message, string btnCancel, string btnAccept,
      Action cancelAction, Action acceptAction, Action<string> textChanged, string textHint = null);
    void ShowTextAlert(string message, string btnCancel, Action cancelAction, Action<string> textChanged, string textHint = null);
    void ShowTextAlert(string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction, Action<string> textChanged, string textHint = null);
  }
}
