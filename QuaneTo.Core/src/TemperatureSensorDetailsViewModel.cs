/*
 * Drives a sensor history screen. It loads timestamped readings for one sensor over a chosen date
 * window and draws them on two OxyPlot models: one for temperature with its limit and median
 * lines, and one for humidity. The readings come either from the sensor repository or from
 * filtering State.StoredTemperatureData. OnCreate builds the models and series through
 * InitializePlotModel before the first LoadData, and every later load refills those same series
 * objects from Content in GeneratePlotPoints. Content is the one list that the series, the touch
 * tracker and SendMeasurements all index into, while the min and max fields carry value extremes
 * from the series generators to the axis bounds. Changing DateFrom, DateTo or SelectedChartType
 * starts a new load, and touching a chart marks the nearest reading and fills the detail text
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace QuaneTo.Core
{
    /// <summary>
    /// Both chart models and all series fields are created once and then reused, so any method that
    /// dereferences them assumes InitializePlotModel has already run.
    /// </summary>
    public class TemperatureSensorDetailsViewModel : ProjectBaseViewModel
    {
        /// <summary>
        /// Used twice: GeneratePlotPoints adds it in data units to the Y axis absolute bounds, and
        /// SetPaddings assigns the same number to OxyPlot's MinimumPadding and MaximumPadding,
        /// which OxyPlot reads as a fraction of the axis range.
        /// </summary>
        private const double VERTICAL_AXIS_PADDING = 2;
        /// <summary>
        /// Zero padding on the date axes puts the first and last readings right on the plot edges.
        /// </summary>
        private const double HORIZONTAL_AXIS_PADDING = 0;
        private readonly ISensorRepository sensorRepository;
        private readonly ISettingsRepository settingsRepository;
        private readonly IBleSensorsRepository bleSensorRepository;
        /// <summary>
        /// Reset to false at the start of every LoadData and set true only in its catch block; the
        /// ErrorMessage getter picks its text from this flag.
        /// </summary>
        private bool isNoInternetConnection = false;
        private string appVersion;
        private int userId;
        private string userName;
        private int organisationId;
        private long sensorId;

        /// <summary>
        /// Scatter series that hold the markers for the touched reading; ShowTouchLine clears and
        /// refills them on each touch.
        /// </summary>
        private ScatterSeries tempTouchLine;
        private ScatterSeries humidityTouchLine;

        /// <summary>
        /// Created in InitializePlotModel and cleared and refilled by GeneratePlotPoints on every
        /// load, so views bound to the models see the same series instances throughout.
        /// </summary>
        private LineSeries lowerTempLimitSeries;
        private LineSeries upperTempLimitSeries;
        private LineSeries tempLimitSeries;
        private LineSeries medianTempLimitSeries;
        private LineSeries humidityLimitSeries;

        /// <summary>
        /// Holds the first element of the response's Results list, or null when that list is empty.
        /// </summary>
        private CurrentSensorTemperaturesResponse sensorDetails;
        /// <summary>
        /// LoadData resets the temperature pair to float.MaxValue and float.MinValue so the first
        /// value any generator sees replaces both.
        /// </summary>
        private float maxTemperature;
        private float minTemperature;
        /// <summary>
        /// minHumidity is reseeded from the first humidity row on each humidity pass. maxHumidity
        /// is not reseeded, starts at 0 and only grows.
        /// </summary>
        private float maxHumidity;
        private float minHumidity;
        private PlotModel temperatureChartModel;
        private PlotModel humidityChartModel;

        /// <summary>
        /// TempSeriesColor, UpperSeriesColor and MedianSeriesColor equal the literal colors given
        /// to their series in InitializePlotModel, so a color change must be made in both places.
        /// Lower and humidity series read their color from these properties.
        /// </summary>
        public MvxColor TempSeriesColor => MvxColors.Black;
                
        public MvxColor MedianSeriesColor => new MvxColor(239, 80, 145, 255);

        public MvxColor LowerSeriesColor => new MvxColor(46, 151, 243, 255);

        public MvxColor UpperSeriesColor => new MvxColor(255, 78, 0, 255);

        public MvxColor HumiditySeriesColor => new MvxColor(110, 180, 85, 255);

        /// <summary>
        /// ChartModel returns whichever model is selected. The setter therefore re-notifies
        /// ChartModel only when the temperature model is the one being shown.
        /// </summary>
        public PlotModel TemperatureChartModel
        {
            get => temperatureChartModel;

            set {
                SetProperty(ref temperatureChartModel, value);
                if (SelectedChartType == ChartType.Temperature) { RaisePropertyChanged(() => ChartModel); }
            }
        }

        public PlotModel HumidityChartModel
        {
            get => humidityChartModel;

            set
            {
                SetProperty(ref humidityChartModel, value);
                if (SelectedChartType == ChartType.Humidity) { RaisePropertyChanged(() => ChartModel); }
            }
        }

        /// <summary>
        /// Any chart type other than Temperature maps to the humidity model.
        /// </summary>
        public PlotModel ChartModel => SelectedChartType == ChartType.Temperature ? temperatureChartModel : humidityChartModel;

        private ChartType selectedChartType;
        /// <summary>
        /// The setter dereferences both models, so it may only run after InitializePlotModel.
        /// </summary>
        public ChartType SelectedChartType
        {
            get => selectedChartType;
            set
            {
                SetProperty(ref selectedChartType, value);
                RaisePropertyChanged(() => ChartModel);

                // OxyPlot leaves DefaultXAxis null until it has updated the model at least once. A
                // newly selected chart that has never been drawn therefore triggers a fresh load.
                if (value == ChartType.Temperature && TemperatureChartModel.DefaultXAxis == null)
                {
                    RunInAsync(LoadData);
                }
                else if (value == ChartType.Humidity && HumidityChartModel.DefaultXAxis == null)
                {
                    RunInAsync(LoadData);
                }
            }
        }

        private string dateTextFrom;
        public string DateTextFrom
        {
            get => dateTextFrom;
            set => SetProperty(ref dateTextFrom, value);
        }

        /// <summary>
        /// OnCreate writes the dateFrom field directly so that the initial value does not start a
        /// load of its own.
        /// </summary>
        private DateTime dateFrom;
        public DateTime DateFrom
        {
            get => dateFrom;
            set
            {
                // The equality guard keeps an unchanged date from starting a redundant load; every
                // real change updates the display text and starts LoadData in the background.
                if(dateFrom != value)
                {
                    SetProperty(ref dateFrom, value);
                    DateTextFrom = dateFrom.ToString("MMM dd, yyyy HH:mm");
                    this.RunInAsync(LoadData);
                }
            }
        }

        private string dateTextTo;
        public string DateTextTo
        {
            get => dateTextTo;
            set => SetProperty(ref dateTextTo, value);
        }

        private DateTime dateTo;
        /// <summary>
        /// Mirrors DateFrom: a change refreshes DateTextTo and starts a new load for the window.
        /// </summary>
        public DateTime DateTo
        {
            get => dateTo;
            set
            {
                if (dateTo != value)
                {
                    SetProperty(ref dateTo, value);
                    DateTextTo = dateTo.ToString("MMM dd, yyyy HH:mm");
                    this.RunInAsync(LoadData);
                }
            }
        }

        private List<CurrentSensorTemperaturesData> content;
        /// <summary>
        /// Readings for the current window, in the order the repository or the stored list gives
        /// them. LoadData treats the first and last rows as the start and end of the date axis.
        /// </summary>
        public List<CurrentSensorTemperaturesData> Content
        {
            get => content;
            set
            {
                SetProperty(ref content, value);
            }
        }

        private string upperValue;
        /// <summary>
        /// SetProperty already notifies when the value changes. The extra raise also notifies when
        /// the same text is assigned again. The other detail-text properties below follow the same
        /// pattern.
        /// </summary>
        public string UpperValue
        {
            get => upperValue;
            set
            {
                SetProperty(ref upperValue, value);
                RaisePropertyChanged(() => UpperValue);
            }
        }

        private string lowerValue;
        public string LowerValue
        {
            get => lowerValue;
            set
            {
                SetProperty(ref lowerValue, value);
                RaisePropertyChanged(() => LowerValue);
            }
        }

        private string humidityValue;
        public string HumidityValue
        {
            get => humidityValue;
            set
            {
                SetProperty(ref humidityValue, value);
                RaisePropertyChanged(() => HumidityValue);
            }
        }

        private string mediaValue;
        public string MediaValue
        {
            get => mediaValue;
            set
            {
                SetProperty(ref mediaValue, value);
                RaisePropertyChanged(() => MediaValue);
            }
        }
        private string tempValue;
        public string TempValue
        {
            get => tempValue;
            set
            {
                SetProperty(ref tempValue, value);
                RaisePropertyChanged(() => TempValue);
            }
        }

        private bool touchPointChartDetailsVisibility;
        /// <summary>
        /// Init sets this to true, and each chart touch sets it to false.
        /// </summary>
        public bool TouchPointChartDetailsVisibility
        {
            get => touchPointChartDetailsVisibility;
            set
            {
                SetProperty(ref touchPointChartDetailsVisibility, value);
                RaisePropertyChanged(() => TouchPointChartDetailsVisibility);
            }
        }

        private string touchPointDate;
        public string TouchPointDate
        {
            get => touchPointDate;
            set
            {
                SetProperty(ref touchPointDate, value);
                RaisePropertyChanged(() => TouchPointDate);
            }
        }

        private string errorMessage;
        /// <summary>
        /// The getter never reads errorMessage: it always returns one of two translated texts,
        /// chosen by isNoInternetConnection.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if(isNoInternetConnection)
                {
                    return Translate.GetText("NoInternetConnectionError");
                }
                else
                {
                    return Translate.GetText("SensorNoResults");
                }
            }

            set
            {
                SetProperty(ref errorMessage, value);
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        private bool showNoResult;
        /// <summary>
        /// Raising ErrorMessage along with this flag makes a bound error label re-read its text
        /// whenever the no-result state changes.
        /// </summary>
        public bool ShowNoResult
        {
            get => showNoResult;
            set
            {
                SetProperty(ref showNoResult, value);
                RaisePropertyChanged(() => ShowNoResult);
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        private bool showOnlyTemperature;
        public bool ShowOnlyTemperature
        {
            get => showOnlyTemperature;
            set => SetProperty(ref showOnlyTemperature, value);
        }

        private IMvxCommand sendMeasurementsCommand;
        /// <summary>
        /// Created lazily on first access. The lambda discards the Task from SendMeasurements, so
        /// the command returns before sending finishes, and failures are handled inside
        /// SendMeasurements.
        /// </summary>
        public IMvxCommand SendMeasurementsCommand
        {
            get
            {
                if (sendMeasurementsCommand == null)
                {
                    sendMeasurementsCommand = new MvxCommand(() => SendMeasurements());
                }
                return sendMeasurementsCommand;
            }
        }

        /// <summary>
        /// Starts unsignalled. ChartModel_Updated sets it whenever either model is updated, and the
        /// stored-data path of LoadData blocks on it until a set is pending. Being auto-reset, each
        /// set releases one wait, and a set with no waiter stays pending for the next one.
        /// </summary>
        private System.Threading.AutoResetEvent loadDataResetEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// int.Parse throws if a stored organisation or user id is not an integer, so construction
        /// fails unless those settings hold numeric values.
        /// </summary>
        public TemperatureSensorDetailsViewModel(ISensorRepository sensorRepository, ISettingsRepository settingsRepository, IBleSensorsRepository bleSensorRepository) : base(false)
        {
            this.sensorRepository = sensorRepository;
            this.settingsRepository = settingsRepository;
            this.bleSensorRepository = bleSensorRepository;

            appVersion = GetAppVersion();
            organisationId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.CurrentOrgId.ToString()));
            userName = settingsRepository.GetSettingsValue(SettingsKeys.UserName.ToString());
            userId = int.Parse(settingsRepository.GetSettingsValue(SettingsKeys.UserId.ToString()));
        }

        /// <summary>
        /// Records the sensor whose history LoadData requests. It also clears the no-result state
        /// before the screen is created.
        /// </summary>
        public void Init(long sensorId)
        {
            this.sensorId = sensorId;
            ShowNoResult = false;
            TouchPointChartDetailsVisibility = true;
        }

        /// <summary>
        /// Fields are assigned directly, bypassing the DateFrom and DateTo setters, so only the
        /// explicit RunInAsync below starts a load. DateTextTo is filled later by
        /// InitializePlotModel. The models must exist before LoadData runs, because LoadData
        /// dereferences them.
        /// </summary>
        public override async void OnCreate()
        {
            dateFrom = DateTime.Now.AddDays(-1);
            DateTextFrom = dateFrom.ToString("MMM dd, yyyy HH:mm");
            dateTo = DateTime.Now;

            InitializePlotModel();
            
            RunInAsync(LoadData);
        }

        /// <summary>
        /// Passed to GetHistoryTemperatures as a callback. It writes each request header as one
        /// "Name: value" line, joining multiple values with ", " and dropping any Authorization
        /// header regardless of case. It then adds a blank line and the request text, and logs the
        /// result both locally and through the shared Logger.
        /// </summary>
        private void LogRequest(ApiRequest apiRequest, string requestString)
        {
            var headers = string.Join("\n", apiRequest.DefaultRequestHeaders
                .Where(h => !string.Equals(h.Key, "Authorization", StringComparison.OrdinalIgnoreCase))
                .Select(h => $"{h.Key}: {string.Join(", ", h.Value)}"));
            var apiLog = $"{headers}\n\n{requestString}";
            LoggerInstance.Info(apiLog);
            Logger.Instance.SendLog(apiLog, null, LogType.Debug);
        }

        /// <summary>
        /// There are two sources. With no stored data it queries the repository for the DateFrom to
        /// DateTo window. With a non-empty stored list it filters that list by the inclusive window
        /// instead. A stored list that exists but is empty loads nothing and leaves ShowNoResult as
        /// it was.
        /// </summary>
        private async Task LoadData()
        {
            minTemperature = float.MaxValue;
            maxTemperature = float.MinValue;
            isNoInternetConnection = false;
            RunOnMainThread(() => ProgressView.Show());

            try
            {
                if (State.StoredTemperatureData == null)
                {
                    var tempResult = await sensorRepository.GetHistoryTemperatures(appVersion, organisationId, sensorId, DateFrom, DateTo, LogRequest);
                    if (tempResult != null)
                    {
                        if (tempResult.Results != null)
                        {
                            sensorDetails = tempResult.Results.FirstOrDefault();
                            // A response carrying Results is first marked as no result. The block
                            // below clears the flag only when readings are also present.
                            ShowNoResult = true;
                        }
                        if (tempResult.Data != null && tempResult.Data.Count > 0)
                        {
                            Content = tempResult.Data;
                            GeneratePlotPoints();
                            ShowNoResult = false;

                            // The first and last rows must carry a date, because .Value throws
                            // otherwise and the catch block handles that like any other failure.
                            var startDate = Content.FirstOrDefault().CreatedDate.Value;
                            var endDate = Content.LastOrDefault().CreatedDate.Value;

                            // Setting absolute bounds stops panning and zooming beyond the loaded
                            // span. This step is skipped until OxyPlot has created the default
                            // axis on the model's first update.
                            if (TemperatureChartModel.DefaultXAxis != null)
                            {
                                TemperatureChartModel.DefaultXAxis.AbsoluteMaximum = DateTimeAxis.ToDouble(endDate);
                                TemperatureChartModel.DefaultXAxis.AbsoluteMinimum = DateTimeAxis.ToDouble(startDate);
                            }
                            TemperatureChartModel.IsLegendVisible = false;

                            if (HumidityChartModel.DefaultXAxis != null)
                            {
                                HumidityChartModel.DefaultXAxis.AbsoluteMaximum = DateTimeAxis.ToDouble(endDate);
                                HumidityChartModel.DefaultXAxis.AbsoluteMinimum = DateTimeAxis.ToDouble(startDate);
                            }

                            HumidityChartModel.IsLegendVisible = false;
                        }
                        else
                        {
                            ShowNoResult = true;
                        }
                    }
                }
                else if (State.StoredTemperatureData.Count > 0)
                {
                    var storedData = State.StoredTemperatureData;
                    // Filtering is inclusive at both ends. For example, with the window 10:00 to
                    // 12:00, rows at exactly 10:00 and 12:00 are kept.
                    Content = storedData.Where(x => x.CreatedDate >= DateFrom && x.CreatedDate <= DateTo).ToList();

                    if (Content.Count > 0)
                    {
                        // Blocks the current thread until a chart Updated event has been
                        // signalled, so points are generated only after a model update has
                        // happened.
                        loadDataResetEvent.WaitOne();
                        GeneratePlotPoints();
                        ShowNoResult = false;

                        var startDate = Content.FirstOrDefault().CreatedDate.Value;
                        var endDate = Content.LastOrDefault().CreatedDate.Value;

                        if (TemperatureChartModel.DefaultXAxis != null)
                        {
                            TemperatureChartModel.DefaultXAxis.AbsoluteMaximum = DateTimeAxis.ToDouble(endDate);
                            TemperatureChartModel.DefaultXAxis.AbsoluteMinimum = DateTimeAxis.ToDouble(startDate);
                        }
                        TemperatureChartModel.IsLegendVisible = false;

                        if (HumidityChartModel.DefaultXAxis != null)
                        {
                            HumidityChartModel.DefaultXAxis.AbsoluteMaximum = DateTimeAxis.ToDouble(endDate);
                            HumidityChartModel.DefaultXAxis.AbsoluteMinimum = DateTimeAxis.ToDouble(startDate);
                        }

                        HumidityChartModel.IsLegendVisible = false;
                        // Only this stored-data path sets ShowOnlyTemperature. GeneratePlotPoints
                        // is still called without its onlyTemperature flag, so every series is
                        // filled.
                        ShowOnlyTemperature = true;
                    }
                    else
                    {
                        ShowNoResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowNoResult = true;
                isNoInternetConnection = true;
                RaisePropertyChanged(() => ErrorMessage);
                LoggerInstance.Warning(ex.ToString());
                Logger.Instance.SendLog(ex);
                ExceptionHandler(ex);
            }

            // Reached after both success and failure, so the progress view is always hidden and
            // ChartModel is re-read.
            RaisePropertyChanged(() => ChartModel);
            RunOnMainThread(() => ProgressView.Hide());
        }

        /// <summary>
        /// The local humidityChartModel shadows the field of the same name. The field is assigned
        /// only through the HumidityChartModel property at the end, which notifies bindings.
        /// </summary>
        private void InitializePlotModel()
        {
            var chartModel = new PlotModel();
            var humidityChartModel = new PlotModel();

            // DateTextTo is filled here because OnCreate bypasses the DateTo setter that would
            // otherwise format it.
            DateTextTo = dateTo.ToString("MMM dd, yyyy HH:mm");

            this.tempTouchLine = new ScatterSeries() { MarkerType = MarkerType.Circle, MarkerSize = 4 };
            this.humidityTouchLine = new ScatterSeries() { MarkerType = MarkerType.Circle, MarkerSize = 4 };

            // In OxyPlot, IntervalLength is the approximate pixel spacing between major ticks, and
            // Angle tilts each date label by 45 degrees.
            var tempDatesAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Days,
                IntervalLength = 40,
                Position = AxisPosition.Bottom,
                StringFormat = "MMM dd, yyyy HH:mm",
                Angle = 45,
            };

            chartModel.Axes.Add(tempDatesAxis);

            var humidityDatesAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Days,
                IntervalLength = 40,
                Position = AxisPosition.Bottom,
                StringFormat = "MMM dd, yyyy HH:mm",
                Angle = 45,
            };

            humidityChartModel.Axes.Add(humidityDatesAxis);

            var tempLinearAxis = new OxyPlot.Axes.LinearAxis();
            tempLinearAxis.Position = AxisPosition.Left;
            tempLinearAxis.IntervalLength = 40;
            tempLinearAxis.Title = Translate.GetText("SensorPloterAxisTemperatureWithUnit");
            chartModel.Axes.Add(tempLinearAxis);

            var humidityLinearAxis = new OxyPlot.Axes.LinearAxis();
            humidityLinearAxis.Position = AxisPosition.Left;
            humidityLinearAxis.IntervalLength = 40;

            humidityLinearAxis.Title = Translate.GetText("SensorPloterAxisHumidityWithUnit");
            humidityChartModel.Axes.Add(humidityLinearAxis);

            chartModel.LegendPosition = LegendPosition.TopCenter;
            chartModel.LegendPlacement = LegendPlacement.Outside;
            chartModel.LegendOrientation = LegendOrientation.Horizontal;

            humidityChartModel.LegendPosition = LegendPosition.TopCenter;
            humidityChartModel.LegendPlacement = LegendPlacement.Outside;
            humidityChartModel.LegendOrientation = LegendOrientation.Horizontal;

            lowerTempLimitSeries = new LineSeries()
            {
                Color = OxyColor.FromRgb(LowerSeriesColor.R, LowerSeriesColor.G, LowerSeriesColor.B),
                MarkerType = MarkerType.None,
                MarkerSize = 6,
                MarkerStroke = OxyColors.White,
                MarkerFill = OxyColors.SkyBlue,
                MarkerStrokeThickness = 1.5
            };

            upperTempLimitSeries = new LineSeries()
            {
                Color = OxyColor.FromRgb(255,78,0),
                MarkerType = MarkerType.None,
                MarkerSize = 6,
                MarkerStroke = OxyColors.White,
                MarkerFill = OxyColors.SkyBlue,
                MarkerStrokeThickness = 1.5
            };

            tempLimitSeries = new LineSeries()
            {
                Color = OxyColors.Black,
                MarkerType = MarkerType.None,
                MarkerSize = 6,
                MarkerStroke = OxyColors.White,
                MarkerFill = OxyColors.SkyBlue,
                MarkerStrokeThickness = 1.5
            };

            medianTempLimitSeries = new LineSeries()
            {
                Color = OxyColor.FromRgb(239, 80, 145),
                MarkerType = MarkerType.None,
                MarkerSize = 6,
                MarkerStroke = OxyColors.White,
                MarkerFill = OxyColors.SkyBlue,
                MarkerStrokeThickness = 1.5
            };

            humidityLimitSeries = new LineSeries()
            {
                Color = OxyColor.FromRgb(HumiditySeriesColor.R, HumiditySeriesColor.G, HumiditySeriesColor.B),
                MarkerType = MarkerType.None,
                MarkerSize = 6,
                MarkerStroke = OxyColors.White,
                MarkerFill = OxyColors.SkyBlue,
                MarkerStrokeThickness = 1.5
            };
            
            // OxyPlot draws series in collection order, so adding each touch series last keeps its
            // markers on top of the lines.
            humidityChartModel.Series.Add(humidityLimitSeries);

            chartModel.Series.Add(lowerTempLimitSeries);
            chartModel.Series.Add(upperTempLimitSeries);
            chartModel.Series.Add(tempLimitSeries);
            chartModel.Series.Add(medianTempLimitSeries);
            chartModel.Series.Add(tempTouchLine);

            humidityChartModel.Series.Add(humidityTouchLine);

            // The hit index counts only the touched series' own points, which skip rows lacking
            // that value, so the reading shown is the Content row nearest the touched time.
            chartModel.TrackerChanged += (object sender, OxyPlot.TrackerEventArgs e) =>
            {
                // HitResult is null when the tracker is dismissed, and that case leaves the last
                // touched reading's markers and text in place.
                if(e.HitResult != null)
                {
                    ShowTouchLine(ContentIndexAt(e.HitResult));
                    ShowTouchPointChartDetails(ContentIndexAt(e.HitResult));
                    TouchPointChartDetailsVisibility = false;
                }
            };
            humidityChartModel.TrackerChanged += (object sender, OxyPlot.TrackerEventArgs e) =>
            {
                if (e.HitResult != null)
                {
                    ShowTouchLine(ContentIndexAt(e.HitResult));
                    ShowTouchPointChartDetails(ContentIndexAt(e.HitResult));
                    TouchPointChartDetailsVisibility = false;
                }
            };

            // Handlers are attached after the property assignments, so Updated events from the new
            // models feed loadDataResetEvent.
            this.TemperatureChartModel = chartModel;
            this.HumidityChartModel = humidityChartModel;
            TemperatureChartModel.Updated += ChartModel_Updated;
            HumidityChartModel.Updated += ChartModel_Updated;
        }

        /// <summary>
        /// Either model's update releases the pending wait in LoadData.
        /// </summary>
        private void ChartModel_Updated(object sender, EventArgs e)
        {
            loadDataResetEvent.Set();
        }

        /// <summary>
        /// Scans every dated row and keeps the one whose time, as an OxyPlot axis value in days,
        /// lies closest to the touched X. A strict comparison means ties keep the earlier row. For
        /// example, with rows at 10:00 and 10:30 and a touch at 10:20, the distances are 20 and 10
        /// minutes, so the 10:30 row is chosen. When no row has a date, the result is 0.
        /// </summary>
        private int ContentIndexAt(TrackerHitResult hit)
        {
            int best = 0;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < Content.Count; i++)
            {
                if (Content[i].CreatedDate == null) continue;
                var distance = Math.Abs(DateTimeAxis.ToDouble(Content[i].CreatedDate.Value) - hit.DataPoint.X);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// The temperature series is always refilled. The limit, median and humidity series are
        /// skipped only when onlyTemperature is true. Because the extremes carry over from
        /// LoadData's reset, the axis covers readings, limits and median together.
        /// </summary>
        private void GeneratePlotPoints(bool onlyTemperature = false)
        {
            lowerTempLimitSeries?.Points.Clear();
            upperTempLimitSeries?.Points.Clear();
            tempLimitSeries.Points?.Clear();
            medianTempLimitSeries?.Points.Clear();
            humidityLimitSeries?.Points.Clear();
            
            GenerateTempLimitSeries(tempLimitSeries);
            if (!onlyTemperature)
            {
                GenerateLowerTempLimitSeries(lowerTempLimitSeries);
                GenerateUpperTempLimitSeries(upperTempLimitSeries);
                GenerateMedianLimitSeries(medianTempLimitSeries);
                GenerateHumidityLimitSeries(humidityLimitSeries);
            }
            
            // The absolute bounds sit two units beyond the extremes. For example, temperatures
            // from 18.5 to 24.0 give limits of 16.5 and 26.0.
            if (TemperatureChartModel.DefaultYAxis != null)
            {
                TemperatureChartModel.DefaultYAxis.AbsoluteMaximum = maxTemperature + VERTICAL_AXIS_PADDING;
                TemperatureChartModel.DefaultYAxis.AbsoluteMinimum = minTemperature - VERTICAL_AXIS_PADDING;
            }
            if (HumidityChartModel.DefaultYAxis != null)
            {
                HumidityChartModel.DefaultYAxis.AbsoluteMaximum = maxHumidity + VERTICAL_AXIS_PADDING;
                HumidityChartModel.DefaultYAxis.AbsoluteMinimum = minHumidity - VERTICAL_AXIS_PADDING;
            }

            // Padding, axis resets and redraws run on the main thread. InvalidatePlot(true) makes
            // OxyPlot re-read the refilled point lists instead of redrawing cached data.
            RunOnMainThread(() => {
                SetPaddings();
                TemperatureChartModel.ResetAllAxes();
                TemperatureChartModel.InvalidatePlot(true);
                HumidityChartModel.ResetAllAxes();
                HumidityChartModel.InvalidatePlot(true);
            });
        }

        /// <summary>
        /// Puts up to four markers on the temperature chart (upper, lower, reading, median) and one
        /// on the humidity chart, all at the touched row's time. Null values are skipped. The row's
        /// CreatedDate must be set, as .Value is read for every marker.
        /// </summary>
        private void ShowTouchLine(int index)
        {
            tempTouchLine.Points.Clear();
            humidityTouchLine.Points.Clear();

            DataPoint point;
            if (Content[index].UpperTempLimit != null)
            {
                point = DateTimeAxis.CreateDataPoint(Content[index].CreatedDate.Value, (double)Content[index].UpperTempLimit.Value);
                tempTouchLine.Points.Add(new ScatterPoint(point.X, point.Y));
            }

            if (Content[index].LowerTempLimit != null)
            {
                point = DateTimeAxis.CreateDataPoint(Content[index].CreatedDate.Value, (double)Content[index].LowerTempLimit.Value);
                tempTouchLine.Points.Add(new ScatterPoint(point.X, point.Y));
            }

            if (Content[index].Temperature != null)
            {
                point = DateTimeAxis.CreateDataPoint(Content[index].CreatedDate.Value, (double)Content[index].Temperature.Value);
                tempTouchLine.Points.Add(new ScatterPoint(point.X, point.Y));
            }

            if (Content[index].Median != null)
            {
                point = DateTimeAxis.CreateDataPoint(Content[index].CreatedDate.Value, (double)Content[index].Median.Value);
                tempTouchLine.Points.Add(new ScatterPoint(point.X, point.Y));
            }

            if (Content[index].Humidity != null)
            {
                point = DateTimeAxis.CreateDataPoint(Content[index].CreatedDate.Value, (double)Content[index].Humidity.Value);
                humidityTouchLine.Points.Add(new ScatterPoint(point.X, point.Y));
            }

            TemperatureChartModel.InvalidatePlot(true);
            HumidityChartModel.InvalidatePlot(true);
        }

        /// <summary>
        /// Text for a value that is null in the touched row is left unchanged, so it can still show
        /// the previously touched row's value.
        /// </summary>
        private void ShowTouchPointChartDetails(int index)
        {
            TouchPointDate = Content[index].CreatedDate.Value.ToString("MMM dd, yyyy HH:mm");

            if (Content[index].UpperTempLimit != null)
                UpperValue = string.Format("{0:0.00} °C", Content[index].UpperTempLimit.Value);

            if (Content[index].Temperature != null)
                TempValue = string.Format("{0:0.00} °C", Content[index].Temperature.Value);

            if (Content[index].Median != null)
                MediaValue = string.Format("{0:0.00} °C", Content[index].Median.Value);

            if (Content[index].LowerTempLimit != null)
                LowerValue = string.Format("{0:0.00} °C", Content[index].LowerTempLimit.Value);

            if (Content[index].Humidity != null)
            {
                // The unit defaults to "RH" when the row has none; for example, humidity 55 with
                // no unit becomes "55.00 RH".
                string units = Content[index].HumidityUnit ?? "RH";
                HumidityValue = string.Format("{0:0.00} {1}", Content[index].Humidity.Value, units);
            }
        }

        /// <summary>
        /// Adds a point for each row that has both a date and a lower limit, and widens the shared
        /// temperature extremes with the same value.
        /// </summary>
        private void GenerateLowerTempLimitSeries(LineSeries series)
        {
            foreach (var data in Content)
            {
                if (data.CreatedDate != null)
                {
                    if (data.LowerTempLimit != null)
                    {
                        series.Points.Add(DateTimeAxis.CreateDataPoint(data.CreatedDate.Value, (double)data.LowerTempLimit.Value));

                        maxTemperature = data.LowerTempLimit.Value > maxTemperature ? (float)data.LowerTempLimit.Value : maxTemperature;
                        minTemperature = data.LowerTempLimit.Value < minTemperature ? (float)data.LowerTempLimit.Value : minTemperature;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the lower-limit series, using the upper limit; it widens the same shared
        /// temperature extremes.
        /// </summary>
        private void GenerateUpperTempLimitSeries(LineSeries series)
        {
            foreach (var data in Content)
            {
                if (data.CreatedDate != null)
                {
                    if (data.UpperTempLimit != null)
                    {
                        series.Points.Add(DateTimeAxis.CreateDataPoint(data.CreatedDate.Value, (double)data.UpperTempLimit.Value));

                        maxTemperature = data.UpperTempLimit.Value > maxTemperature ? (float)data.UpperTempLimit.Value : maxTemperature;
                        minTemperature = data.UpperTempLimit.Value < minTemperature ? (float)data.UpperTempLimit.Value : minTemperature;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a point for each row with both a date and a temperature, updating the shared
        /// extremes. The inner checks repeat the outer ones.
        /// </summary>
        private void GenerateTempLimitSeries(LineSeries series)
        {
            foreach (var data in Content)
            {
                if (data.CreatedDate != null)
                {
                    if (data.Temperature != null)
                    {
                        if (data.CreatedDate != null)
                        {
                            if (data.Temperature != null)
                            {
                                series.Points.Add(DateTimeAxis.CreateDataPoint(data.CreatedDate.Value, (double)data.Temperature.Value));
                                maxTemperature = data.Temperature.Value > maxTemperature ? (float)data.Temperature.Value : maxTemperature;
                                minTemperature = data.Temperature.Value < minTemperature ? (float)data.Temperature.Value : minTemperature;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Seeding minHumidity from the first dated humidity reading keeps its default of 0 from
        /// staying the minimum. When no row has humidity, the seed step is skipped and no points
        /// are added.
        /// </summary>
        private void GenerateHumidityLimitSeries(LineSeries series)
        {
            var minimumRecorded = Content.FirstOrDefault(x => x.CreatedDate != null && x.Humidity != null);
            if (minimumRecorded != null)
            {
                minHumidity = (float)minimumRecorded.Humidity.Value;
            }

            foreach (var data in Content)
            {
                if (data.CreatedDate != null)
                {
                    if (data.Humidity != null)
                    {
                        series.Points.Add(DateTimeAxis.CreateDataPoint(data.CreatedDate.Value, (double)data.Humidity.Value));
                        maxHumidity = data.Humidity.Value > maxHumidity ? (float)data.Humidity.Value : maxHumidity;
                        minHumidity = data.Humidity.Value < minHumidity ? (float)data.Humidity.Value : minHumidity;
                    }
                }
            }
        }

        /// <summary>
        /// Median values widen the temperature extremes too, so the temperature axis bounds also
        /// cover the median line.
        /// </summary>
        private void GenerateMedianLimitSeries(LineSeries series)
        {
            foreach (var data in Content)
            {
                if (data.CreatedDate != null)
                {
                    if (data.Median != null)
                    {
                        series.Points.Add(DateTimeAxis.CreateDataPoint(data.CreatedDate.Value, (double)data.Median.Value));

                        maxTemperature = data.Median.Value > maxTemperature ? (float)data.Median.Value : maxTemperature;
                        minTemperature = data.Median.Value < minTemperature ? (float)data.Median.Value : minTemperature;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the main thread before ResetAllAxes. Any axis OxyPlot has not created yet is
        /// skipped, so a chart that has never been updated gets no padding from this call.
        /// </summary>
        private void SetPaddings()
        {
            if (TemperatureChartModel.DefaultYAxis != null)
            {
                TemperatureChartModel.DefaultYAxis.MinimumPadding = VERTICAL_AXIS_PADDING;
                TemperatureChartModel.DefaultYAxis.MaximumPadding = VERTICAL_AXIS_PADDING;
            }

            if (TemperatureChartModel.DefaultXAxis != null)
            {
                TemperatureChartModel.DefaultXAxis.MinimumPadding = HORIZONTAL_AXIS_PADDING;
                TemperatureChartModel.DefaultXAxis.MaximumPadding = HORIZONTAL_AXIS_PADDING;
            }

            if (HumidityChartModel.DefaultYAxis != null)
            {
                HumidityChartModel.DefaultYAxis.MinimumPadding = VERTICAL_AXIS_PADDING;
                HumidityChartModel.DefaultYAxis.MaximumPadding = VERTICAL_AXIS_PADDING;
            }

            if (HumidityChartModel.DefaultXAxis != null)
            {
                HumidityChartModel.DefaultXAxis.MinimumPadding = HORIZONTAL_AXIS_PADDING;
                HumidityChartModel.DefaultXAxis.MaximumPadding = HORIZONTAL_AXIS_PADDING;
            }
        }

        /// <summary>
        /// When every row is already marked sent, only an alert is shown; this includes an empty
        /// Content, because All returns true for an empty list. Otherwise every row, sent or not,
        /// goes out in one call.
        /// </summary>
        private async Task SendMeasurements()
        {
            RunOnMainThread(() => ProgressView.Show());

            try
            {
                if (Content.All(x => x.IsSent))
                {
                    Notificator.ShowAlert(Translate.GetText("MeasurementsSentAlert"));
                }
                else
                {
                    // The repository is resolved from the MvvmCross container here; the injected
                    // sensorRepository field is not used for sending.
                    ISensorRepository repo = Mvx.Resolve<ISensorRepository>();
                    // .Value throws when a row lacks a date, and that failure lands in the catch
                    // below. A missing temperature or humidity is sent as null.
                    var measurements = Content.Select(x => new Tuple<DateTime,string, string>(x.CreatedDate.Value, x.Temperature?.ToString(), x.Humidity?.ToString())).ToList();
                    // The earliest reading time is found by ordering on Ticks and is passed
                    // alongside the full list.
                    var earliestTime = measurements.OrderBy(x => x.Item1.Ticks).FirstOrDefault().Item1;
                    await repo.SendEventHubMeansurements(userId, deviceInfo.ID, State.BleSensorId, earliestTime, measurements);
                    // Rows are marked sent only after the awaited send returns. If it throws, none
                    // are marked, and a later attempt sends all rows again.
                    foreach (var temp in Content)
                    {
                        temp.IsSent = true;
                    }

                    Notificator.ShowAlert(Translate.GetText("MeasurementsSentAlert"), Translate.GetText("Ok"), null);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing date, shows the translated error alert and is
                // logged as an error; the progress view is still hidden afterwards.
                Notificator.ShowAlert(Translate.GetText("MeasurementsSentError"));
                Utils.Logger.Instance.SendLog(ex, LogType.Error);
            }

            RunOnMainThread(() => ProgressView.Hide());
        }
    }
}
