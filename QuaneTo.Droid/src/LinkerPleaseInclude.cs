/*
 * Each method touches events and properties of an Android widget or a binding interface, so that
 * the Xamarin linker, which strips members with no static reference, keeps them for MvvmCross
 * bindings that reach them by reflection. The bodies do nothing useful at run time; only the
 * references matter.
 */
using Android.Widget;

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using MvvmCross.Platform.IoC;
using Android.App;
using Android.Text;
using Android.Views;

namespace QuaneTo.Droid
{
    public class LinkerPleaseInclude
    {
        public void Include(Button button)
        {
            // Appending an empty string references both the getter and the setter of Text in one
            // statement.
            button.Click += (s, e) => button.Text = button.Text + "";
        }

        public void Include(CheckBox checkBox)
        {
            // Toggling references both the getter and the setter of Checked along with the
            // CheckedChange event.
            checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange += (sender, args) => @switch.Checked = !@switch.Checked;
        }

        public void Include(View view)
        {
            view.Click += (s, e) => view.ContentDescription = view.ContentDescription + "";
        }

        public void Include(TextView text)
        {
            text.TextChanged += (sender, args) => text.Text = text.Text + "";
            text.Hint = text.Hint + "";
        }

        public void Include(EditText text)
        {
            text.AfterTextChanged += (sender, args) => text.Text = text.Text + "";
            text.Hint = text.Hint + "";
        }

        public void Include(CheckedTextView text)
        {
            text.AfterTextChanged += (sender, args) => text.Text = text.Text + "";
            text.Hint = text.Hint + "";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
        }

        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += (sender, args) => sb.Progress = sb.Progress + 1;
        }

        public void Include(Activity act)
        {
            act.Title = act.Title + "";
        }

        public void Include(INotifyCollectionChanged changed)
        {
            // The interpolated string reads every property of the collection-change arguments so
            // that each one stays referenced.
            changed.CollectionChanged += (s, e) => { var test = $"{e.Action}{e.NewItems}{e.NewStartingIndex}{e.OldItems}{e.OldStartingIndex}"; };
        }

        public void Include(System.Windows.Input.ICommand command)
        {
            // References CanExecuteChanged, CanExecute and Execute, the three members a command
            // binding uses.
            command.CanExecuteChanged += (s, e) => { if (command.CanExecute(null)) command.Execute(null); };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // Constructing the injector keeps its parameterless constructor, which the IoC
            // container calls.
            injector = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) => { var test = e.PropertyName; };
        }
    }
}
