namespace QuaneTo.Core
{
    /// <summary>
    /// Navigation parameter of the sensor details screen: MvvmCross fills
    /// TemperatureSensorDetailsViewModel.Init(sensorId) from this property by name.
    /// </summary>
    public class ParameterModel<T>
    {
        public T sensorId { get; private set; }

        public ParameterModel(T sensorId)
        {
            this.sensorId = sensorId;
        }
    }
}
