/*
 * One method applying branding for an organisation, with callbacks for before branding starts and
 * after it finishes.
 */
using System;

namespace QuaneTo.Core
{
    public interface IBrandingService
    {
        void SetBranding(string organisation, Action beforeBrandingStart, Action afterBrandingFinish);
    }
}
