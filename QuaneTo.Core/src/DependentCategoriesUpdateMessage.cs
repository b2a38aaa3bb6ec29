/*
 * The DependentCategory list is itself the sender. DependentCategories reads it back by casting
 * Sender, so no second reference is kept.
 */
using System.Collections.Generic;
using QuaneTo.DataAccess;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class DependentCategoriesUpdateMessage : MvxMessage
    {
        public List<DependentCategory> DependentCategories => 
            Sender as List<DependentCategory>;

        public DependentCategoriesUpdateMessage(List<DependentCategory> dependentCategories) : base(dependentCategories) { }
    }
}
