/*
 * Sets back-stack behaviour for some navigation requests before handing them to MvvmCross.
 * MainViewModel opens single-top and clears activities above it, and it also clears the whole task
 * when the main-view marker parameter is present. LoginViewModel always clears the task. A request
 * whose SetMenuDetails presentation value is "True" also gets single-top with clear-top. Every
 * other request, including modal ones, goes through the default Show.
 */
using System;
using Android.Content;
using QuaneTo.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using Android.Views;
using QuaneTo.DataAccess;
using System.Linq;

namespace QuaneTo.Droid.Utils
{
    public class DroidPresenter : MvxAndroidViewPresenter
    {
        public override void Show(MvxViewModelRequest request)
        {
            if (request.ViewModelType == typeof(MainViewModel))
            {
                var intent = CreateIntentForRequest(request);

                // Only the exact marker value clears the task; a missing key or any other value
                // keeps the activities below Main.
                if (request.ParameterValues != null &&
                    request.ParameterValues.ContainsKey(DataAccess.Constants.MainViewParametersKey) &&
                    request.ParameterValues[DataAccess.Constants.MainViewParametersKey] == DataAccess.Constants.MainViewParametersValue)
                {
                    intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop | ActivityFlags.ClearTask);
                }
                else
                {
                    intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                }
       
                base.Show(intent);
            }
            else if (request.ViewModelType == typeof(LoginViewModel))
            {
                var intent = CreateIntentForRequest(request);
                                
                // Clearing the task leaves no earlier screen beneath login on the back stack.
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.ClearTask);

                base.Show(intent);
            }
            else if (request.PresentationValues != null && request.PresentationValues.Any())
            {
                // Presentation keys are the enum member's integer value formatted as text, so the
                // lookup converts the enum the same way.
                if (request.PresentationValues.ContainsKey(((int)PresentationAttributeAction.Modal).ToString()))
                {
                    base.Show(request);
                }
                else if (request.PresentationValues.ContainsKey(((int)PresentationAttributeAction.SetMenuDetails).ToString()))
                {
                    // The value must equal Boolean.TrueString ("True") exactly; any other text
                    // falls back to the default Show.
                    if (request.PresentationValues[((int)PresentationAttributeAction.SetMenuDetails).ToString()] == Boolean.TrueString)
                    {
                        var intent = CreateIntentForRequest(request);
                        intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                        base.Show(intent);
                    }
                    else
                    {
                        base.Show(request);
                    }
                }
                else
                {
                    base.Show(request);
                }
            }
            else
            {
                base.Show(request);
            }
        }
    }
}
