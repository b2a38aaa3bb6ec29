/*
 * Expects a CellQrcodeBarcodeCategory sender and keeps a reference to its Categories list; with
 * any other sender, or a null one, the constructor throws.
 */
using System.Collections.Generic;
using QuaneTo.DataAccess;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class PremiumScannerMessage : MvxMessage
    {
        public List<Category> Categories;

        public PremiumScannerMessage(object sender) : base(sender)
        {
            var bindingModel = sender as CellQrcodeBarcodeCategory;
            Categories = bindingModel.Categories;
        }
    }
}
