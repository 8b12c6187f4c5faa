/*
 * Delegate signature for handlers of DeviceModel.OnDeviceRead.
 */
namespace HandDriverWPF.Events
{
    public delegate void DeviceReadEventHandler(object sender, DeviceReadEventArgs e);
}
