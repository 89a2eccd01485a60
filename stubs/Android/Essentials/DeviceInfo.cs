// Stand-in for Xamarin.Essentials' device facts: the app runs on Android.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// A platform the app can run on, by name.
    /// </summary>
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string name;

        private DevicePlatform(string name) => this.name = name;

        /// <summary>
        /// Gets Android.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        /// <summary>
        /// Gets iOS.
        /// </summary>
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        /// <inheritdoc />
        public bool Equals(DevicePlatform other) => name == other.name;

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        /// <inheritdoc />
        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    /// <summary>
    /// Facts of the phone.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// Gets the phone's platform.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }
}
