/*
 * Carries one CellMedia element and a list of them in public fields, both stored by reference
 * alongside the sender.
 */
using System.Collections.Generic;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class MediaElementEditMessage : MvxMessage
    {
        public CellMedia mediaElelemnt;
        public List<CellMedia> mediaElementsList;

        public MediaElementEditMessage(object sender, CellMedia mElement, List<CellMedia> mElementsList): base(sender)
        {
            mediaElelemnt = mElement;
            mediaElementsList = mElementsList;
        }
    }
}
