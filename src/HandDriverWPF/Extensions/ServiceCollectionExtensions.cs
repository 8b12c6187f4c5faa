/*
 * Extension methods that register the app's windows, CalibrationManager and the device manager
 * with the dependency-injection container. The class also chooses which update endpoint to use.
 */
using HandDriverWPF.Calibration;
using HandDriverWPF.Services;
using HandDriverWPF.Setting;
using HandDriverWPF.Views.Controller;
using HandDriverWPF.Views.HandWindow;
using Microsoft.Extensions.DependencyInjection;
using VelbeDor.Views.Query;
using VelbeDor.Views.Setting;
using System.Net.NetworkInformation;
using System.Reflection.Emit;
using System.Windows;
using VR_Driver.Views.VRSetting;

namespace HandDriverWPF.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public const string UpdateIPAddress_Test = "203.0.113.10:5000";
        public const string UpdateIPAddress = "203.0.113.20:5000";

        public static bool IsTest = false;
        /// <summary>
        /// Returns the test endpoint while the static IsTest flag is true and the normal endpoint
        /// otherwise. IsTest is a mutable static field, so changing it affects every later read.
        /// </summary>
        public static string IP
        {
            get
            {
                return IsTest?UpdateIPAddress_Test:UpdateIPAddress;
            }
        }

        /// <summary>
        /// Registers CalibrationManager and every window as a singleton, so each resolve from the
        /// same provider returns one shared instance. Returns the collection so calls can be
        /// chained.
        /// </summary>
        public static IServiceCollection AddMyViews(this IServiceCollection services)
        {
            services.AddSingleton<CalibrationManager>();

            services.AddSingleton<MainWindow>();

            services.AddSingleton<CalibrationWindow>();

            services.AddSingleton<SettingWindow>();

            services.AddSingleton<HandWindow>();

            services.AddSingleton<ControllerWindow>();

            services.AddSingleton<ControllerCalibrationWindow>();

            services.AddSingleton<AboutUs>();

            services.AddSingleton<VRSettingWindow>();

            services.AddSingleton<FirmwareUpdateWindow>();

            services.AddSingleton<HandSettingWindow>();

            return services;
        }

        /// <summary>
        /// Maps IDeviceManager to DeviceManager as a singleton, so every consumer of the interface
        /// shares one device manager.
        /// </summary>
        public static IServiceCollection AddMyServices(this IServiceCollection services)
        {
            services.AddSingleton(typeof(IDeviceManager), typeof(DeviceManager));

            return services;
        }
    }
}
