/*
 * Shows a table question on an Android screen: a grid of cells in a RecyclerView sits inside a
 * vertical NestedScrollView and a HorizontalScrollView, with a column header list and a separately
 * scrolled row header list beside it. OnCreate wires every handler, then builds the grid only once
 * the view model's TableContent is non-empty, either at once or later through PropertyChanged. The
 * two vertical scroll views mirror each other's offset, and arrow buttons page the horizontal view
 * by whole cells while their grey or black images track whether it sits at the start, end or
 * middle. On the first real layout, the breadcrumb texts share the navigation bar's width. The
 * remaining types are the converters, binding, adapter and custom views that the table layouts
 * use.
 */
using Android.App;
using Activity = Android.App.Activity;
using Android.OS;
using AndroidX.Core.Widget;
using AndroidX.RecyclerView.Widget;
using QuaneTo.Core;
using QuaneTo.Core.Utils;
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using MvvmCross.Droid.Support.V7.RecyclerView;
using QuaneTo.DataAccess;
using Android.Widget;
using LogType = QuaneTo.DataAccess.LogType;

namespace QuaneTo.Droid
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Sensor)]
    public class TableQuestionActivity : BasicActivity<TableQuestionViewModel>
    {
        /// <summary>
        /// Width of one table cell, compared against pixel scroll offsets so arrow presses land on
        /// cell boundaries.
        /// </summary>
        private const int cellWidth = 120;
        
        private NestedScrollView contentScrollView;
        private NestedScrollView rowScrollView;
        private TableMvxRecyclerView recyclerView;
        private MvxRecyclerView columnRecyclerView;
        private MvxRecyclerView rowRecyclerView;
        private LinearLayout navigationLinearLayout;
        private LinearLayout mainScreenPathLinearLayout;
        private LinearLayout furtherScreenPathLinearLayout;
        private LinearLayout objectScreenPathLinearLayout;
        private TextView mainScreenPathTextView;
        private TextView furtherScreenPathTextView;
        private TextView objectScreenPathTextView;
        private TextView questionScreenPathTextView;
        private RelativeLayout leftArrowRelativeLayout;
        private RelativeLayout rightArrowRelativeLayout;
        private ImageView rightArrowGrey, rightArrowBlack, leftArrowGrey, leftArrowBlack;
        private HorizontalScrollView horizontalScrollView;
        private TextView dateTextView;

        /// <summary>
        /// Each of these properties looks its view up by id on first access and caches it, so none
        /// may be read before SetContentView has run in OnCreate.
        /// </summary>
        public NestedScrollView ContentScrollView => contentScrollView ?? (contentScrollView = (NestedScrollView)FindViewById(Resource.Id.contentScrollView));
        public NestedScrollView RowScrollView => rowScrollView ?? (rowScrollView = (NestedScrollView)FindViewById(Resource.Id.rowScrollView));
        public TableMvxRecyclerView RecyclerView => recyclerView ?? (recyclerView = (TableMvxRecyclerView)FindViewById(Resource.Id.table_recyclerView));
        public MvxRecyclerView ColumnRecyclerView => columnRecyclerView ?? (columnRecyclerView = (MvxRecyclerView)FindViewById(Resource.Id.columnRecyclerView));
        public MvxRecyclerView RowRecyclerView => rowRecyclerView ?? (rowRecyclerView = (MvxRecyclerView)FindViewById(Resource.Id.rowRecyclerView));
        public LinearLayout NavigationLinearLayout => navigationLinearLayout ?? (navigationLinearLayout = (LinearLayout)FindViewById(Resource.Id.ccNavigationLinearLayout));
        public LinearLayout MainScreenPathLinearLayout => mainScreenPathLinearLayout ?? (mainScreenPathLinearLayout = (LinearLayout)FindViewById(Resource.Id.mainScreenPathLinearLayout));
        public LinearLayout FurtherScreenPathLinearLayout => furtherScreenPathLinearLayout ?? (furtherScreenPathLinearLayout = (LinearLayout)FindViewById(Resource.Id.furtherScreenPathLinearLayout));
        public LinearLayout ObjectScreenPathLinearLayout => objectScreenPathLinearLayout ?? (objectScreenPathLinearLayout = (LinearLayout)FindViewById(Resource.Id.objectScreenPathLinearLayout));
        public TextView MainScreenPathTextView => mainScreenPathTextView ?? (mainScreenPathTextView = (TextView)FindViewById(Resource.Id.mainScreenPathTextView));
        public TextView FurtherScreenPathTextView => furtherScreenPathTextView ?? (furtherScreenPathTextView = (TextView)FindViewById(Resource.Id.furtherScreenPathTextView));
        public TextView ObjectScreenPathTextView => objectScreenPathTextView ?? (objectScreenPathTextView = (TextView)FindViewById(Resource.Id.objectScreenPathTextView));
        public TextView QuestionScreenPathTextView => questionScreenPathTextView ?? (questionScreenPathTextView = (TextView)FindViewById(Resource.Id.questionScreenPathTextView));
        public RelativeLayout LeftArrowRelativeLayout => leftArrowRelativeLayout ?? (leftArrowRelativeLayout = (RelativeLayout)FindViewById(Resource.Id.leftArrowRelativeLayout));
        public RelativeLayout RightArrowRelativeLayout => rightArrowRelativeLayout ?? (rightArrowRelativeLayout = (RelativeLayout)FindViewById(Resource.Id.rightArrowRelativeLayout));
        public ImageView RightArrowGrey => rightArrowGrey ?? (rightArrowGrey = (ImageView)FindViewById(Resource.Id.rightArrowGrey));
        public ImageView RightArrowBlack => rightArrowBlack ?? (rightArrowBlack = (ImageView)FindViewById(Resource.Id.rightArrowBlack));
        public ImageView LeftArrowGrey => leftArrowGrey ?? (leftArrowGrey = (ImageView)FindViewById(Resource.Id.leftArrowGrey));
        public ImageView LeftArrowBlack => leftArrowBlack ?? (leftArrowBlack = (ImageView)FindViewById(Resource.Id.leftArrowBlack));
        public HorizontalScrollView HorizontalScrollView => horizontalScrollView ?? (horizontalScrollView = (HorizontalScrollView)FindViewById(Resource.Id.horizontalScrollView));
        public TextView DateTextView => dateTextView ?? (dateTextView = (TextView)FindViewById(Resource.Id.dateTextView));

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.cc_table_question_view);
            
            // Repeats the orientation that the Activity attribute already requests.
            RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;

            // Subscribes before checking TableContent, so content that arrives after creation
            // still reaches InitializeTable.
            CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
            RowScrollView.ScrollChange += RowScrollView_ScrollChange;
            ContentScrollView.ScrollChange += ContentScrollView_ScrollChange;
            HorizontalScrollView.ScrollChange += HorizontalScrollView_ScrollChange;
            LeftArrowRelativeLayout.Click += LeftArrowRelativeLayout_Click;
            RightArrowRelativeLayout.Click += RightArrowRelativeLayout_Click;

            // A null table hides the arrows and the date. A non-null but empty table falls through
            // both branches and leaves them as the layout defines them.
            if ((CurrentViewModel?.TableContent == null))
            {
                LeftArrowRelativeLayout.Visibility = Android.Views.ViewStates.Gone;
                RightArrowRelativeLayout.Visibility = Android.Views.ViewStates.Gone;
                DateTextView.Visibility = Android.Views.ViewStates.Gone;
            }
            else if (CurrentViewModel.TableContent.Any())
            {
                InitializeTable();
            }

            // Attached last; the handler unhooks itself once the bar has a real width, so the
            // sizing below runs only once.
            NavigationLinearLayout.LayoutChange += NavigationLinearLayout_LayoutChange;
        }

        /// <summary>
        /// Shares the navigation bar among the path texts. Each text is given a slot of bar width /
        /// NavPathCount minus a 28 px arrow. A text wider than its slot gives up an equal share of
        /// the net overflow, a narrower one is capped at its own width, and one with no Layout yet
        /// keeps the full slot.
        /// </summary>
        private void NavigationLinearLayout_LayoutChange(object sender, Android.Views.View.LayoutChangeEventArgs e)
        {
            try
            {
                if(NavigationLinearLayout.Width > 0)
                {
                    NavigationLinearLayout.LayoutChange -= NavigationLinearLayout_LayoutChange;

                    int pathCount = CurrentViewModel.NavPathCount;
                    int arrowImageWidth = 28;
                    // Integer division, e.g. width 800 and 4 paths gives 200 − 28 = 172 px per
                    // slot.
                    int navWidth = (NavigationLinearLayout.Width / pathCount) - arrowImageWidth;

                    int mainScreenWidth = MainScreenPathTextView.Layout != null ? MainScreenPathTextView.Layout.Width : 0;
                    int furtherScreenWidth = FurtherScreenPathTextView.Layout != null ? FurtherScreenPathTextView.Layout.Width : 0;
                    int objectScreenWidth = ObjectScreenPathTextView.Layout != null ? ObjectScreenPathTextView.Layout.Width : 0;
                    int questionScreenWidth = QuestionScreenPathTextView.Layout != null ? QuestionScreenPathTextView.Layout.Width : 0;

                    // Counts how many texts overflow their slot; the shortfall below is split
                    // among only these.
                    int counterWidth = 0;

                    // A positive difference is spare room and a negative one is overflow. A text
                    // without a Layout contributes 0, so it neither lends nor needs room.
                    int mainScreenDifferenceWidth = mainScreenWidth == 0 ? 0 : navWidth - mainScreenWidth;
                    if (mainScreenDifferenceWidth < 0)
                        counterWidth++;

                    int furtherScreenDifferenceWidth = furtherScreenWidth == 0 ? 0 : navWidth - furtherScreenWidth;
                    if (furtherScreenDifferenceWidth < 0)
                        counterWidth++;

                    int objectScreenDifferenceWidth = objectScreenWidth == 0 ? 0 : navWidth - objectScreenWidth;
                    if(objectScreenDifferenceWidth < 0)
                        counterWidth++;

                    int questionScreenDifferenceWidth = questionScreenWidth == 0 ? 0 : navWidth - questionScreenWidth;
                    if (questionScreenDifferenceWidth < 0)
                        counterWidth++;

                    int additionalWidth = 0;
                    // Example with slot 172: main 100 (+72), further 250 (−78), object none (0),
                    // question 180 (−8). The sum is −14, so with two overflowing texts the
                    // additional width is 14 / 2 = 7.
                    int summary = mainScreenDifferenceWidth + furtherScreenDifferenceWidth + objectScreenDifferenceWidth + questionScreenDifferenceWidth;
                    if (summary < 0)
                        additionalWidth = Math.Abs(summary) / counterWidth;

                    if(mainScreenDifferenceWidth < 0)
                        mainScreenDifferenceWidth += additionalWidth;
                    // The maximum width works out to slot − (slot − width + share) = width −
                    // share, so main stays at 100 and further becomes 250 − 7 = 243.
                    MainScreenPathTextView.SetMaxWidth(navWidth - mainScreenDifferenceWidth);

                    if (furtherScreenDifferenceWidth < 0)
                        furtherScreenDifferenceWidth += additionalWidth;
                    FurtherScreenPathTextView.SetMaxWidth(navWidth - furtherScreenDifferenceWidth);

                    if (objectScreenDifferenceWidth < 0)
                        objectScreenDifferenceWidth += additionalWidth;
                    // An object text without a Layout gets the whole 172 px slot.
                    ObjectScreenPathTextView.SetMaxWidth(navWidth - objectScreenDifferenceWidth);

                    if (questionScreenDifferenceWidth < 0)
                        questionScreenDifferenceWidth += additionalWidth;
                    // The question text also gets 23 px back. In the example that is 180 − 7 + 23
                    // = 196.
                    QuestionScreenPathTextView.SetMaxWidth(navWidth - questionScreenDifferenceWidth + 23); //Arrow image width
                }
            }
            catch (Exception ex)
            {
                // Any failure during sizing is logged and the texts keep their current widths.
                Logger.Instance.SendLog(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Pages one viewport to the left, ending on a cell boundary. Example: width 500 and
        /// ScrollX 650 give 4 whole cells (480) plus the 50 px offset into the current cell.
        /// Scrolling by −530 stops at 120, exactly one cell in.
        /// </summary>
        private void LeftArrowRelativeLayout_Click(object sender, EventArgs e)
        {
            // Does nothing when already at the left edge.
            if (HorizontalScrollView.ScrollX > 0)
            {
                int value = HorizontalScrollView.Width / cellWidth * cellWidth;

                var div = HorizontalScrollView.ScrollX % cellWidth;
                value += div;

                Console.WriteLine($"LeftArrowRelativeLayout_Click Scroll by {value * -1}");
                HorizontalScrollView.SmoothScrollBy(value * -1, 0);
            }
        }

        private void RightArrowRelativeLayout_Click(object sender, EventArgs e)
        {
            // Treats the header list's width minus the viewport width as the right-hand scroll
            // limit.
            if (HorizontalScrollView.ScrollX < ColumnRecyclerView.Width - HorizontalScrollView.Width)
            {
                // Mirror of the left arrow. With width 500 and ScrollX 650 it scrolls 480 − 50 =
                // 430, stopping at 1080, the start of the tenth cell.
                int value = HorizontalScrollView.Width / cellWidth * cellWidth;

                var div = HorizontalScrollView.ScrollX % cellWidth;
                value -= div;

                Console.WriteLine($"RightArrowRelativeLayout_Click Scroll by {value}");
                HorizontalScrollView.SmoothScrollBy(value, 0);
            }
        }

        /// <summary>
        /// Switches the arrow images between three states: at the start the left arrow is grey, at
        /// the end the right arrow is grey, and in the middle both are black.
        /// </summary>
        private void HorizontalScrollView_ScrollChange(object sender, Android.Views.View.ScrollChangeEventArgs e)
        {
            // Needs OldScrollX > 0, so a change that stays at 0 does not re-run this branch.
            if(e.ScrollX == 0 && e.OldScrollX > 0)
            {
                Console.WriteLine($"HorizontalScrollView_ScrollChange Start {e.ScrollX}");
                LeftArrowBlack.Visibility = Android.Views.ViewStates.Invisible;
                LeftArrowGrey.Visibility = Android.Views.ViewStates.Visible;

                RightArrowBlack.Visibility = Android.Views.ViewStates.Visible;
                RightArrowGrey.Visibility = Android.Views.ViewStates.Invisible;
            }
            else if(e.ScrollX >= ColumnRecyclerView.Width - HorizontalScrollView.Width)
            {
                Console.WriteLine($"HorizontalScrollView_ScrollChange End {e.ScrollX}");
                LeftArrowBlack.Visibility = Android.Views.ViewStates.Visible;
                LeftArrowGrey.Visibility = Android.Views.ViewStates.Invisible;

                RightArrowBlack.Visibility = Android.Views.ViewStates.Invisible;
                RightArrowGrey.Visibility = Android.Views.ViewStates.Visible;
            }
            else if ((e.OldScrollX == 0 || e.OldScrollX == ColumnRecyclerView.Width - HorizontalScrollView.Width)
                && e.ScrollX > 0 && e.ScrollX < ColumnRecyclerView.Width - HorizontalScrollView.Width)
            {
                Console.WriteLine($"HorizontalScrollView_ScrollChange Middle {e.ScrollX}");
                LeftArrowBlack.Visibility = Android.Views.ViewStates.Visible;
                LeftArrowGrey.Visibility = Android.Views.ViewStates.Invisible;

                RightArrowBlack.Visibility = Android.Views.ViewStates.Visible;
                RightArrowGrey.Visibility = Android.Views.ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Keeps the row header column at the same vertical offset as the grid.
        /// </summary>
        private void ContentScrollView_ScrollChange(object sender, NestedScrollView.ScrollChangeEventArgs e)
        {
            Console.WriteLine($"ContentScrollView_ScrollChange {e.ScrollY}");
            // The inequality check ends the echo. The mirrored ScrollTo raises
            // RowScrollView_ScrollChange, which finds equal offsets and stops.
            if (RowScrollView.ScrollY != e.ScrollY)
            {
                RowScrollView.ScrollTo(0, e.ScrollY);
            }
        }

        /// <summary>
        /// Counterpart of ContentScrollView_ScrollChange, moving the grid when the row headers are
        /// scrolled.
        /// </summary>
        private void RowScrollView_ScrollChange(object sender, NestedScrollView.ScrollChangeEventArgs e)
        {
            Console.WriteLine($"RowScrollView_ScrollChange {e.ScrollY}");
            if (ContentScrollView.ScrollY != e.ScrollY)
            {
                ContentScrollView.ScrollTo(0, e.ScrollY);
            }
        }

        /// <summary>
        /// Reacts only to TableContent changes, and only to a non-null, non-empty table. The null
        /// case handled in OnCreate is not repeated here.
        /// </summary>
        private void CurrentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CurrentViewModel.TableContent))
            {
                if(CurrentViewModel.TableContent != null && CurrentViewModel.TableContent.Any())
                {
                    InitializeTable();
                }
            }
        }

        /// <summary>
        /// Sets up the grid for the current TableContent. The span count is the length of the
        /// longest row, e.g. rows of 3, 5 and 4 cells give a 5-column grid, so the flat cell list
        /// is wrapped into rows of that many items.
        /// </summary>
        private void InitializeTable()
        {
            DateTextView.Visibility = Android.Views.ViewStates.Visible;
            var tableWidth = CurrentViewModel.TableContent.Max(x => x.Count);
            
            ColumnRecyclerView.HasFixedSize = false;
            // The column headers run in one horizontal row, above the HorizontalScrollView
            // content.
            ColumnRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));

            RecyclerView.HasFixedSize = false;
            var layout = new GridLayoutManager(this, tableWidth, GridLayoutManager.Vertical, false);
            RecyclerView.SetLayoutManager(layout);
            // Posted so that it runs after the pending layout pass, when the content height is
            // known. The table then opens scrolled to its bottom.
            ContentScrollView.Post(()=> ContentScrollView.FullScroll(Android.Views.FocusSearchDirection.Down));
            // The arrows can only be judged after layout, once the header list and the viewport
            // have widths.
            HorizontalScrollView.LayoutChange += HorizontalScrollView_LayoutChange;
        }

        /// <summary>
        /// Shows both arrows only when the header list is wider than the viewport; otherwise the
        /// whole table fits and they are removed from the layout.
        /// </summary>
        private void HorizontalScrollView_LayoutChange(object sender, Android.Views.View.LayoutChangeEventArgs e)
        {
            var screenWidth = HorizontalScrollView.Width;
            if (ColumnRecyclerView.Width > screenWidth)
            {
                LeftArrowRelativeLayout.Visibility = Android.Views.ViewStates.Visible;
                RightArrowRelativeLayout.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                LeftArrowRelativeLayout.Visibility = Android.Views.ViewStates.Gone;
                RightArrowRelativeLayout.Visibility = Android.Views.ViewStates.Gone;
            }
        }
    }

    /// <summary>
    /// Turns the nested rows into the single list that the grid binds to, by passing them to
    /// TableToListUtil.Transform. The GridLayoutManager then lays that list out in rows of
    /// tableWidth items.
    /// </summary>
    public class TableContentToListConverter : MvvmCross.Platform.Converters.MvxValueConverter<List<List<ICellCategory>>, List<ICellCategory>>
    {
        protected override List<ICellCategory> Convert(List<List<ICellCategory>> value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return TableToListUtil<ICellCategory>.Transform(value);
        }
    }

    /// <summary>
    /// Both constructors give the base a new TableMvxRecyclerAdapter, so cells get the read-only or
    /// editable layouts chosen below.
    /// </summary>
    public class TableMvxRecyclerView : MvxRecyclerView
    {
        public TableMvxRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs)
            : base(context, attrs, 0, new TableMvxRecyclerAdapter())
        {
        }

        public TableMvxRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter)
            : base(context, attrs, defStyle, new TableMvxRecyclerAdapter())
        {
        }
    }

    public class TableMvxRecyclerAdapter : MvxRecyclerAdapter
    {
        public TableMvxRecyclerAdapter() 
        {

        }

        /// <summary>
        /// Uses the layout resource id itself as the view type, so InflateViewForHolder can inflate
        /// it directly. Read-only and editable cells get their own layouts, and items that are not
        /// an ICellCategory use the plain cell layout.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var category = GetItem(position) as ICellCategory;
            if (category != null)
            {
                if (category.IsReadonly)
                {
                    return Resource.Layout.table_question_readonly_cell_item; 
                }
                else
                {
                    return Resource.Layout.table_question_editable_cell_item;
                }
            }
            return Resource.Layout.table_question_cell_item;
        }

        /// <summary>
        /// viewType is the layout id returned by GetItemViewType, inflated with MvvmCross bindings
        /// and not attached to the parent.
        /// </summary>
        protected override Android.Views.View InflateViewForHolder(Android.Views.ViewGroup parent, int viewType, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext)
        {
            return bindingContext.BindingInflate(viewType, parent, false);
        }
    }

    /// <summary>
    /// A custom binding target that sets a TextView's hint color from the bound value.
    /// </summary>
    public class TextViewHintColorBinding : MvvmCross.Binding.Droid.Target.MvxAndroidTargetBinding
    {
        public TextViewHintColorBinding(TextView view) : base(view)
        {
        }

        public override Type TargetType => typeof(object);

        /// <summary>
        /// Accepts either an MvxColor, copied channel by channel into an Android Color, or an
        /// Android Color itself. Any other value leaves the hint color unchanged, and exceptions
        /// are swallowed, so the binding itself never fails.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                var textView = target as TextView;
                var mvxColor = value as MvvmCross.Platform.UI.MvxColor;
                if (mvxColor != null)
                {
                    textView.SetHintTextColor(new Android.Graphics.Color(mvxColor.R, mvxColor.G, mvxColor.B, mvxColor.A));
                }
                else if (value is Android.Graphics.Color)
                {
                    var color = (Android.Graphics.Color)value;
                    textView.SetHintTextColor(color);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Picks one of two drawable resource ids from a bool, with the names passed as the converter
    /// parameter. Example: the parameter "drawable/a,drawable/b" yields a's id for true and b's for
    /// false.
    /// </summary>
    public class BoolToParamResourceIdConverter : MvvmCross.Platform.Converters.MvxValueConverter<bool, int>
    {
        /// <summary>
        /// Resolves "drawable/name" by reflection on the generated Resource.Drawable class. The
        /// prefix is compared without regard to case; any other prefix, or a name without a slash,
        /// yields 0.
        /// </summary>
        private int GetResourceFromName(string name)
        {
            string[] values = name.Split('/');
            if (values.Length >= 2)
            {
                int value = 0;

                if (values[0].ToLower() == "drawable")
                {
                    value = (int)typeof(Resource.Drawable).GetField(values[1]).GetValue(null);
                }
                return value;
            }

            return 0;
        }

        protected override int Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing or empty parameter yields 0.
            string resourceIds = parameter as string;
            if (!string.IsNullOrEmpty(resourceIds))
            {
                var names = resourceIds.Split(',');
                if (names.Length >= 2)
                {
                    // The first name is for true and the second for false. Names past the second
                    // are ignored.
                    if (!value)
                    {
                        return GetResourceFromName(names[1]);
                    }
                    else
                    {
                        return GetResourceFromName(names[0]);
                    }
                }
                else if(names.Length == 1)
                {
                    // With a single name, the same resource is returned for both true and false.
                    return GetResourceFromName(names[0]);
                }
                return 0;
            }
            return 0;
        }
    }

    /// <summary>
    /// An EditText that can take focus and open the soft keyboard in one call.
    /// </summary>
    public class FocusableEditText : EditText
    {
        public FocusableEditText(Android.Content.Context context) : base(context) { }
        public FocusableEditText(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public FocusableEditText(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        public FocusableEditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership handle) : base(javaReference, handle) { }

        /// <summary>
        /// Shows the keyboard after the focus request, whatever that request returned. The keyboard
        /// is shown through the hosting Activity, taken from this view's Context.
        /// </summary>
        public bool RequestFocusWithKeyboard()
        {
            var result = base.RequestFocus();
            ActivityHelper.ShowSoftKeyboard(Context as Activity);
            return result;
        }

        /// <summary>
        /// Passes straight through to the base implementation.
        /// </summary>
        public override bool RequestFocus(Android.Views.FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect)
        {
            return base.RequestFocus(direction, previouslyFocusedRect);
        }
    }

    /// <summary>
    /// A FrameLayout whose content is clipped to rounded corners by masking an off-screen copy of
    /// it.
    /// </summary>
    public class RoundedCornerLayout : Android.Widget.FrameLayout
    {
        /// <summary>
        /// Corner radius in dp, converted to pixels in Init.
        /// </summary>
        private const float CORNER_RADIUS = 40f;

        private Android.Graphics.Bitmap maskBitmap;
        private Android.Graphics.Paint paint, maskPaint;
        private float cornerRadius;

        public RoundedCornerLayout(Android.Content.Context context) : base(context)
        {
            Init(context, null, 0);
        }

        public RoundedCornerLayout(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs, 0);
        }

        public RoundedCornerLayout(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context, attrs, defStyle);
        }

        /// <summary>
        /// This constructor does not call Init, so the paints and the radius are left unset.
        /// </summary>
        public RoundedCornerLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership handle) : base(javaReference, handle) { }

        /// <summary>
        /// Converts the radius to pixels, e.g. 40 dp at density 2.0 becomes 80 px. It then sets up
        /// a Clear-mode mask paint that erases wherever the mask is opaque.
        /// </summary>
        private void Init(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle)
        {
            var metrics = context.Resources.DisplayMetrics;
            cornerRadius = Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, CORNER_RADIUS, metrics);

            paint = new Android.Graphics.Paint(Android.Graphics.PaintFlags.AntiAlias);
            maskPaint = new Android.Graphics.Paint(Android.Graphics.PaintFlags.AntiAlias | Android.Graphics.PaintFlags.FilterBitmap);
            maskPaint.SetXfermode(new Android.Graphics.PorterDuffXfermode(Android.Graphics.PorterDuff.Mode.Clear));

            // A ViewGroup may otherwise skip its own drawing and only dispatch to its children;
            // clearing the flag makes the framework call this Draw override.
            this.SetWillNotDraw(false);
        }

        /// <summary>
        /// Draws the children into a new ARGB bitmap on every frame, erases the corners with the
        /// mask, then copies the result to the real canvas.
        /// </summary>
        public override void Draw(Android.Graphics.Canvas canvas)
        {
            var offscreenBitmap = Android.Graphics.Bitmap.CreateBitmap(canvas.Width, canvas.Height, Android.Graphics.Bitmap.Config.Argb8888);
            var offscreenCanvas = new Android.Graphics.Canvas(offscreenBitmap);
            base.Draw(offscreenCanvas);

            // The mask is built once at the first canvas size and reused on later draws, even if
            // the size changes.
            if (maskBitmap == null)
            {
                maskBitmap = CreateMask(canvas.Width, canvas.Height);
            }

            offscreenCanvas.DrawBitmap(maskBitmap, 0f, 0f, maskPaint);
            canvas.DrawBitmap(offscreenBitmap, 0f, 0f, paint);
        }

        /// <summary>
        /// Builds an alpha mask that is opaque only in the four corners outside the rounded
        /// rectangle. Drawing it with the Clear paint therefore removes just those corners from the
        /// content.
        /// </summary>
        private Android.Graphics.Bitmap CreateMask(int width, int height)
        {
            Android.Graphics.Bitmap mask = Android.Graphics.Bitmap.CreateBitmap(width, height, Android.Graphics.Bitmap.Config.Alpha8);
            Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(mask);
            Android.Graphics.Paint paint = new Android.Graphics.Paint(Android.Graphics.PaintFlags.AntiAlias);
            
            paint.Color = Android.Graphics.Color.White;
            // Starts fully opaque.
            canvas.DrawRect(0, 0, width, height, paint);

            paint.SetXfermode(new Android.Graphics.PorterDuffXfermode(Android.Graphics.PorterDuff.Mode.Clear));
            // Clear mode punches out the rounded rectangle, leaving opacity only in the corners.
            canvas.DrawRoundRect(new Android.Graphics.RectF(0, 0, width, height), cornerRadius, cornerRadius, paint);

            return mask;
        }
    }

    /// <summary>
    /// A RecyclerView for assigned users. Only the constructors that take an adapter argument, or
    /// only context and attrs, give the base a new ActivityAssignedUsersRecyclerAdapter; the
    /// defStyle-only constructor uses the base's own adapter.
    /// </summary>
    public class ActivityAssignedUsersRecyclerView : MvxRecyclerView
    {
        public ActivityAssignedUsersRecyclerView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ActivityAssignedUsersRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs)
            : base(context, attrs, 0, new ActivityAssignedUsersRecyclerAdapter()) { }

        public ActivityAssignedUsersRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public ActivityAssignedUsersRecyclerView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter)
            : base(context, attrs, defStyle, new ActivityAssignedUsersRecyclerAdapter()) { }
    }
}
