// Stand-in for MvvmCross 5's navigation types (MvvmCross.Core.ViewModels): requests, bundles, hints,
// the view dispatcher contract and the view-model loader that builds a view model for a request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.Platform;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel
    {
        MvxViewModelRequest Request { get; set; }

        void Start();
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle() : this(new Dictionary<string, string>())
        {
        }

        public MvxBundle(IDictionary<string, string> data)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; private set; }
    }

    public class MvxRequestedBy
    {
        /// <summary>
        /// Carries no data in this stub, whereas MvvmCross's MvxRequestedBy holds a requested-by
        /// type and additional info, and its Unknown is built with the Unknown type.
        /// </summary>
        public static readonly MvxRequestedBy Unknown = new MvxRequestedBy();
    }

    public abstract class MvxPresentationHint
    {
        protected MvxPresentationHint()
        {
        }
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; private set; }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest()
        {
        }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle,
            MvxRequestedBy requestedBy = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle?.Data;
            PresentationValues = presentationBundle?.Data;
            RequestedBy = requestedBy ?? MvxRequestedBy.Unknown;
        }

        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }
        public MvxRequestedBy RequestedBy { get; set; }
    }

    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance)
        {
            ViewModelInstance = viewModelInstance;
            ViewModelType = viewModelInstance.GetType();
        }

        public IMvxViewModel ViewModelInstance { get; private set; }
    }

    public interface IMvxViewDispatcher : IMvxMainThreadDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);

        bool ChangePresentation(MvxPresentationHint hint);
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    /// <summary>
    /// Constructs the requested view model through the IoC, calls each public Init with the request's
    /// values (by parameter name), then Start.
    /// </summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// savedState is never read here, so no saved state is restored, whereas MvvmCross's loader
        /// passes it to the view model's ReloadState between Init and Start when it is not null.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            var instanceRequest = request as MvxViewModelInstanceRequest;
            if (instanceRequest != null)
            {
                return instanceRequest.ViewModelInstance;
            }

            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            viewModel.Request = request;
            CallInit(viewModel, request.ParameterValues ?? new Dictionary<string, string>());
            viewModel.Start();
            return viewModel;
        }

        public static void CallInit(object viewModel, IDictionary<string, string> values)
        {
            var inits = viewModel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == "Init");
            foreach (var init in inits)
            {
                var parameters = init.GetParameters();
                object[] arguments;
                if (parameters.Length == 1 && !MvxSimplePropertyDictionaryExtensionMethods.IsSimple(parameters[0].ParameterType))
                {
                    arguments = new[] { ReadObject(parameters[0].ParameterType, values) };
                }
                else
                {
                    arguments = parameters.Select(p => ReadArgument(p, values)).ToArray();
                }
                try
                {
                    init.Invoke(viewModel, arguments);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static object ReadArgument(ParameterInfo parameter, IDictionary<string, string> values)
        {
            string text;
            if (values.TryGetValue(parameter.Name, out text))
            {
                return Convert(text, parameter.ParameterType);
            }
            if (parameter.IsOptional)
            {
                return parameter.DefaultValue;
            }
            return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
        }

        static object ReadObject(Type type, IDictionary<string, string> values)
        {
            var result = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
            {
                string text;
                if (values.TryGetValue(property.Name, out text))
                {
                    property.SetValue(result, Convert(text, property.PropertyType));
                }
            }
            return result;
        }

        public static object Convert(string text, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return string.IsNullOrEmpty(text) ? null : Convert(text, underlying);
            }
            if (type == typeof(string))
            {
                return text;
            }
            if (text == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(Guid))
            {
                return Guid.Parse(text);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
