/*
 * Declares the managed view of a Java page-indicator interface that is itself a ViewPager
 * page-change listener. An implementer therefore receives page scroll and selection callbacks and
 * can also be bound to a pager. SetViewPager attaches it to a ViewPager, with an overload that
 * also takes an int. SetOnPageChangeListener installs another listener, while NotifyDataSetChanged
 * and SetCurrentItem push changes to the indicator. Register attributes link each member to its
 * Java method and to handlers on the named invoker type.
 */
using System;
using Android.Runtime;

namespace BetterPickers.Widgets {

	/// <summary>
	/// Because this interface extends ViewPager.IOnPageChangeListener, any managed class
	/// implementing it must also supply that listener's callback methods. An instance can be passed
	/// wherever a page-change listener is expected. The invoker type named in the attribute wraps
	/// Java objects that implement the interface when they reach managed code.
	/// </summary>
	[Register ("com/zennovia/betterpickers/widget/PageIndicator", "", "BetterPickers.Widgets.IPageIndicatorInvoker")]
	public interface IPageIndicator : AndroidX.ViewPager.Widget.ViewPager.IOnPageChangeListener, IJavaObject, IDisposable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.widget']/interface[@name='PageIndicator']/method[@name='setViewPager' and count(parameter)=1 and parameter[1][@type='android.support.v4.view.ViewPager']]"
		[Register ("setViewPager", "(Landroidx/viewpager/widget/ViewPager;)V", "GetSetViewPager_Landroid_support_v4_view_ViewPager_Handler:BetterPickers.Widgets.IPageIndicatorInvoker, BetterPickers")]
		void SetViewPager (AndroidX.ViewPager.Widget.ViewPager p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.widget']/interface[@name='PageIndicator']/method[@name='setViewPager' and count(parameter)=2 and parameter[1][@type='android.support.v4.view.ViewPager'] and parameter[2][@type='int']]"
		[Register ("setViewPager", "(Landroidx/viewpager/widget/ViewPager;I)V", "GetSetViewPager_Landroid_support_v4_view_ViewPager_IHandler:BetterPickers.Widgets.IPageIndicatorInvoker, BetterPickers")]
		void SetViewPager (AndroidX.ViewPager.Widget.ViewPager p0, int p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.widget']/interface[@name='PageIndicator']/method[@name='setOnPageChangeListener' and count(parameter)=1 and parameter[1][@type='android.support.v4.view.ViewPager.OnPageChangeListener']]"
		[Register ("setOnPageChangeListener", "(Landroidx/viewpager/widget/ViewPager$OnPageChangeListener;)V", "GetSetOnPageChangeListener_Landroid_support_v4_view_ViewPager_OnPageChangeListener_Handler:BetterPickers.Widgets.IPageIndicatorInvoker, BetterPickers")]
		void SetOnPageChangeListener (AndroidX.ViewPager.Widget.ViewPager.IOnPageChangeListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.widget']/interface[@name='PageIndicator']/method[@name='notifyDataSetChanged' and count(parameter)=0]"
		[Register ("notifyDataSetChanged", "()V", "GetNotifyDataSetChangedHandler:BetterPickers.Widgets.IPageIndicatorInvoker, BetterPickers")]
		void NotifyDataSetChanged ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.widget']/interface[@name='PageIndicator']/method[@name='setCurrentItem' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setCurrentItem", "(I)V", "GetSetCurrentItem_IHandler:BetterPickers.Widgets.IPageIndicatorInvoker, BetterPickers")]
		void SetCurrentItem (int p0);

	}

}
