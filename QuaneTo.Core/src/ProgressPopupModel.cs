/*
 * A progress popup view model that shows a translated information text and, unless timeouts are
 * ignored, escalates that text over time. When the popup opens, a resolved timer waits 10 seconds,
 * then switches to one-second ticks that show a countdown from 60 and end on a connection-problems
 * message. Closing stops the timer and restores the initial text. Cancelling is enabled only while
 * an OnCancel action is set, and the cancel command invokes it.
 */
using System;
using Galnolio.MvvmCross.Core;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class ProgressPopupModel : BasePopupViewModel
    {
        const int WARNING_TIMEOUT = 10 * 1000;

        ITimer timer;

        string info;
        Action onCancel = null;
        ITranslatePlugin translate;

        public string Information
        {
            get => info;
            set => SetProperty(ref info, value);
        }
        public Action OnCancel
        {
            get => onCancel;
            set
            {
                SetProperty(ref onCancel, value);
                // IsCancelEnable is computed from OnCancel, so its change must be announced here
                // for bindings to refresh.
                RaisePropertyChanged(() => IsCancelEnable);
            }
        }
        public bool IsCancelEnable => OnCancel != null;

        public ITranslatePlugin Translate
        {
            get
            {
                if (translate == null)
                    translate = Mvx.Resolve<ITranslatePlugin>();
                return translate;
            }
        }

        MvxCommand onCancelCommand;
        public MvxCommand OnCancelCommand
        {
            get
            {
                if (onCancelCommand == null)
                    onCancelCommand = new MvxCommand(() =>
                    {
                        OnCancel?.Invoke();
                    });
                return onCancelCommand;
            }
        }

        public ProgressPopupModel(bool ignoreTimeout = false)
        {
            timer = Mvx.Resolve<ITimer>();
            Information = Translate.GetText("ProgressInformation");
            if (!ignoreTimeout)
            {
                OnOpen = () =>
                {
                    timer.Interval = WARNING_TIMEOUT;
                    timer.OnTick = () =>
                    {
                        timer.Stop();

                        // The tick closure captures this counter. Tick 1 shows 60 and each later
                        // tick shows one less, so tick 60 shows 1 and tick 61 stops the timer with
                        // the final message.
                        int timeoutCounter = 60;
                        timer.Interval = 1000;
                        timer.OnTick = () =>
                        {
                            if (timeoutCounter == 0)
                            {
                                timer.Stop();
                                Information = Translate.GetText("ProgressInformationConnectionProblems");
                            }
                            else
                                Information = string.Format(Translate.GetText("ProgressInformationConnectionProblemsCounter"), timeoutCounter--);
                        };
                        timer.Start();
                    };
                    timer.Start();
                };

                // Reopening runs OnOpen again, which resets the interval and the handler, so the
                // sequence restarts from the 10-second wait.
                OnClose = () =>
                {
                    timer.Stop();
                    Information = Translate.GetText("ProgressInformation");
                };
            }
        }
    }
}
