/*
 * Declares two tab view models that differ only in the one-entry question-type list each hands to
 * their shared base, plus a landing view model whose command opens purchase orders in full mode.
 */
using System.Collections.Generic;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class IssuesViewModel : BaseProcessesLocationsTab
    {
        /// <summary>
        /// Holds just the enum name of Issue, produced by ToString, rather than the enum value.
        /// </summary>
        private List<string> _typesList = new List<string> { QuestionType.Issue.ToString() };
        public override List<string> TypesList { get => _typesList; }

        public IssuesViewModel() : base() { }
    }

    public class PurchaseOrderLandingViewModel : ProjectBaseViewModel
    {
        private MvxCommand _goToOrdersCommand;
        /// <summary>
        /// Created on first access and cached, so every binding gets the same command instance.
        /// </summary>
        public MvxCommand GoToOrdersCommand => _goToOrdersCommand ?? (_goToOrdersCommand = new MvxCommand(() => ShowViewModel<PurchaseOrdersViewModel>(new PurchaseOrdersViewModelParameter(PurchaseOrderOperationType.Full))));
        public PurchaseOrderLandingViewModel() : base(false) { }
    }

    public class TemperatureViewModel : BaseProcessesLocationsTab
    {
        /// <summary>
        /// Same pattern as the issues tab, but with Temperature as its only type.
        /// </summary>
        private List<string> _typesList = new List<string> { QuestionType.Temperature.ToString() };
        public override List<string> TypesList { get => _typesList; }

        public TemperatureViewModel() : base() { }

    }
}
