/*
 * Modal alert contract. The ShowAlert overloads add a title, one or two buttons with their
 * actions, or a dictionary of named buttons. The ShowTextAlert overloads offer the same choices
 * around a text input, with an optional hint, initial text and keyboard type.
 */
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;

namespace QuaneTo.Core
{
	public interface INotificator
	{
        void ShowAlert(string message);
        void ShowAlert(string title, string message);
        void ShowAlert(string title, string message, string btnCancel, Action cancelAction = null);
        void ShowAlert(string title, string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction = null);
        /// <summary>
        /// Each dictionary key is a button label mapped to its action; positive and negative
        /// optionally add further label-and-action pairs.
        /// </summary>
        void ShowAlert(string title, string message, Dictionary<string, Action> buttons, Tuple<string, Action> positive = null, Tuple<string, Action> negative = null);

        /// <summary>
        /// These overloads have no title, so the message comes first, followed by the button labels
        /// and their actions.
        /// </summary>
        void ShowAlert(string message, string btnCancel, Action cancelAction);
        void ShowAlert(string message, string btnCancel, string btnAccept, Action cancel, Action ok);

		/// <summary>
		/// The text-entry overloads pass the entered text to textChanged, and KeyboardType chooses
		/// Default, Numbers or Decimal input.
		/// </summary>
		void ShowTextAlert(string message, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default);
        void ShowTextAlert(string title, string message, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default);
        void ShowTextAlert(string title, string message, string btnCancel, Action cancelAction, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default);
        void ShowTextAlert(string title, string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default);

        void ShowTextAlert(string message, string btnCancel, Action cancelAction, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default);
        void ShowTextAlert(string message, string btnCancel, string btnAccept, Action cancelAction, Action acceptAction, Action<string> textChanged, string textHint = null, string text = null, KeyboardType keyboardType = KeyboardType.Default);
	}
}
