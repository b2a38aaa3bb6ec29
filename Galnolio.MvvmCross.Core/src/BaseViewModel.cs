/*
 * Base view model that adds lifecycle hooks, background and main-thread helpers, and navigation
 * helpers on top of MvvmCross. The show helpers flatten the presentation bundle into string pairs
 * and add navigation flags keyed by the numeric NavigationFlag values, so a presenter can read
 * them back. The close helpers wrap their arguments in a BackToViewModelHint for
 * ChangePresentation. CloseTo stores a target type in a static field shared by every
 * BaseViewModel, and OnResume uses it to keep closing resumed view models until the target type
 * resumes.
 */
using System;
using System.Threading.Tasks;

using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Platform;

using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace Galnolio.MvvmCross.Core
{
  public class BaseViewModel : MvxViewModel
  {
    /// <summary>
    /// Pending close target shared by all instances; null when no CloseTo unwind is in progress.
    /// </summary>
    static Type closeToViewModel;

    ProgressIndicatorViewModel progressView;

    public bool IsTopViewModel { get; set; }

    /// <summary>
    /// Created on first access and then reused for the life of this view model.
    /// </summary>
    public ProgressIndicatorViewModel ProgressView
    {
      get
      {
        if (progressView == null)
        {
          progressView = new ProgressIndicatorViewModel();
        }

        return progressView;
      }
    }

    /// <summary>
    /// While a CloseTo is pending, a resumed view model that is not the target closes itself, and
    /// the target clears the field and stays. Example: with A, B, C stacked and C calling
    /// CloseTo(typeof(A)), C closes; if B's OnResume runs next it closes too, and A's clears the
    /// field.
    /// </summary>
    public virtual void OnResume()
    {
      IsTopViewModel = true;

      if (closeToViewModel != null)
      {
        // Types are matched by FullName, so a subclass of the target does not count as the target.
        if (GetType().FullName == closeToViewModel.FullName)
        {
          closeToViewModel = null;
        }
        else
        {
          Close (this);
        }
      }
    }

    public virtual void OnCreate()
    {
    }

    public virtual void OnSuspend()
    {
      IsTopViewModel = false;
    }

    public virtual void OnDestroy()
    {
    }

    protected Task<T> RunInAsync<T>(Func<T> action)
    {
      return Task.Run(action);
    }

    protected Task RunInAsync(Action action)
    {
      return Task.Run(action);
    }

    protected void RunOnMainThread(Action stuff)
    {
      // Resolves the dispatcher from the Mvx container on each call and queues the action for the
      // UI thread.
      Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(stuff);
    }

    /// <summary>
    /// The target is recorded before closing so that OnResume of the view models revealed next can
    /// continue the unwind.
    /// </summary>
    protected void CloseTo(Type closeToViewModel)
    {
      BaseViewModel.closeToViewModel = closeToViewModel;
      Close(this);
    }

    /// <summary>
    /// The Close overloads differ only in how they fill BackToViewModelHint: T or typeViewModel is
    /// the view model to close, toViewModel the one to return to, and tabIds go into a TabsObject.
    /// </summary>
    protected void Close<T>(bool modal = false)
    {
      ChangePresentation(new BackToViewModelHint(typeof(T), modal));
    }
      
    protected void Close(Type typeViewModel, bool modal = false)
    {
      ChangePresentation(new BackToViewModelHint(typeViewModel, modal));
    }

    protected void Close<T>(Type toViewModel, bool modal = false)
    {
      ChangePresentation(new BackToViewModelHint(typeof(T), toViewModel, modal));
    }

    protected void Close(Type typeViewModel, Type toViewModel, bool modal = false)
    {
      ChangePresentation(new BackToViewModelHint(typeViewModel, toViewModel, modal));
    }

    protected void Close<T>(params int[] tabIds)
    {
      ChangePresentation(new BackToViewModelHint(typeof(T), tabIds));
    }
      
    protected void Close(Type typeViewModel, params int[] tabIds)
    {
      ChangePresentation(new BackToViewModelHint(typeViewModel, tabIds));
    }

    protected void Close<T>(Type toViewModel, params int[] tabIds)
    {
      ChangePresentation(new BackToViewModelHint(typeof(T), toViewModel, tabIds));
    }

    protected void Close(Type typeViewModel, Type toViewModel, params int[] tabIds)
    {
      ChangePresentation(new BackToViewModelHint(typeViewModel, toViewModel, tabIds));
    }

    /// <summary>
    /// Copies the presentation bundle's properties into a string dictionary, or starts an empty
    /// one. It then adds LikeModal under key "1" and CanRestore under key "2" as "True" or "False",
    /// and shows viewModelType with the rebuilt MvxBundle.
    /// </summary>
    protected void GalnolioShowViewModel(Type viewModelType, object parameterBundle, object presentationBundle,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      var simplepropeyDictionary = presentationBundle != null ? presentationBundle.ToSimplePropertyDictionary() :
        new System.Collections.Generic.Dictionary<string, string>();

      // Dictionary.Add throws if the key already exists, so the presentation bundle must not
      // already supply these numeric keys.
      simplepropeyDictionary.Add(((int)NavigationFlag.LikeModal).ToString(), likeModal.ToString());
      simplepropeyDictionary.Add(((int)NavigationFlag.CanRestore).ToString(), canRestor.ToString());

      var presentationBundleSimpleProperty = new MvxBundle(simplepropeyDictionary);

      ShowViewModel(viewModelType, parameterBundle, presentationBundleSimpleProperty, requestedBy);
    }

    /// <summary>
    /// These overloads forward to the full version, passing null for whichever bundles they omit.
    /// </summary>
    protected void GalnolioShowViewModel(Type viewModelType, object parameterBundle,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(viewModelType, parameterBundle, null, requestedBy, canRestor, likeModal);
    }

    protected void GalnolioShowViewModel(Type viewModelType,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(viewModelType, null, null, requestedBy, canRestor, likeModal);
    }

    protected void GalnolioShowViewModel<T>(object parameterBundle, object presentationBundle,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(typeof(T), parameterBundle, presentationBundle, requestedBy, canRestor, likeModal);
    }

    protected void GalnolioShowViewModel<T>(object parameterBundle,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(typeof(T), parameterBundle, null, requestedBy, canRestor, likeModal);
    }

    protected void GalnolioShowViewModel<T>(MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(typeof(T), null, null, requestedBy, canRestor, likeModal);
    }

    /// <summary>
    /// Same as the version above but also encodes tab ids. Example: ids {2, 0} become "2_0" under
    /// key "3"; null ids add no tab key, while an empty array adds an empty string.
    /// </summary>
    protected void GalnolioShowViewModel(Type viewModelType, object parameterBundle, object presentationBundle,
      int[] ids,  MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      var simplepropeyDictionary = presentationBundle != null ? presentationBundle.ToSimplePropertyDictionary() :
        new System.Collections.Generic.Dictionary<string, string>();

      string tabsId = null;
      if (ids != null)
      {
        tabsId = string.Join(TabsObject.SEPARATOR.ToString(), ids);
      }

      simplepropeyDictionary.Add(((int)NavigationFlag.LikeModal).ToString(), likeModal.ToString());
      simplepropeyDictionary.Add(((int)NavigationFlag.CanRestore).ToString(), canRestor.ToString());

      if (tabsId != null) {
        simplepropeyDictionary.Add(((int)NavigationFlag.TabId).ToString(), tabsId);
      }

      var presentationBundleSimpleProperty = new MvxBundle(simplepropeyDictionary);

      ShowViewModel(viewModelType, parameterBundle, presentationBundleSimpleProperty, requestedBy);
    }

    protected void GalnolioShowViewModel(Type viewModelType, object parameterBundle, int[] ids,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(viewModelType, parameterBundle, null, ids, requestedBy, canRestor, likeModal);
    }

    protected void GalnolioShowViewModel(Type viewModelType, int[] ids,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(viewModelType, null, null, ids, requestedBy, canRestor, likeModal);
    }

    protected void GalnolioShowViewModel<T>(object parameterBundle, object presentationBundle, int[] ids,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(typeof(T), parameterBundle, presentationBundle, ids, requestedBy, canRestor, likeModal);
    }

    protected void GalnolioShowViewModel<T>(object parameterBundle, int[] ids,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(typeof(T), parameterBundle, null, ids, requestedBy, canRestor, likeModal);
    }

    protected void GalnolioShowViewModel<T>(int[] ids,
      MvxRequestedBy requestedBy = null, bool canRestor = false, bool likeModal = false)
    {
      GalnolioShowViewModel(typeof(T), null, null, ids, requestedBy, canRestor, likeModal);
    }

  }
}
