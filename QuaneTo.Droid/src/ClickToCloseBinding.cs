/*
 * Links a SwipeLayout row's delete area (the rr_delete child) to an MvxCommand, so that tapping it
 * closes the swipe and then runs the command. SetValueImpl stores the layout and the command in
 * fields that OnClick reads later, and each new bound value replaces both.
 */
using System;
using AndroidSwipeLayout;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Core.ViewModels;
using Android.Views;
using Android.Widget;

namespace QuaneTo.Droid
{
    public class ClickToCloseBinding : MvxAndroidTargetBinding
    {
        private SwipeLayout swipeLayout;
        MvxCommand command;

        public ClickToCloseBinding(object target) : base(target)
        {
        }

        public override Type TargetType
        {
            get
            {
                return typeof(MvxCommand);
            }
        }

        protected override void SetValueImpl(object target, object value)
        {
            swipeLayout = target as SwipeLayout;

            command = value as MvxCommand;
            if (swipeLayout != null)
            {
                try
                {
                    var deleteLayout = swipeLayout.FindViewById<RelativeLayout>(Resource.Id.rr_delete);
                    if (deleteLayout != null)
                    {
                        // Removing the handler before adding it means repeated SetValueImpl calls
                        // leave OnClick attached once, so a tap closes the row and runs the
                        // command once.
                        deleteLayout.Click -= OnClick;
                        deleteLayout.Click += OnClick;
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            // The row is closed before the command runs, so it is already closed when the command
            // takes effect.
            swipeLayout.Close();
            if (command != null)
            {
                command.Execute();
            }
        }
    }
}
