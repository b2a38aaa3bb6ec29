/*
 * A cell that receives a focus action together with the list of focusable cells.
 */
using System;
using System.Collections.Generic;

namespace QuaneTo.Core
{
    public interface ICellFocusable
    {
        Action OnSetFocus { get;}
        void SetFocusAction(Action focusAction, List<object> focusableCells);
    }
}
