/// <summary>
/// Response to a device registration for notifications.
/// </summary>
public class NotificationDeviceModel : BaseModel<NotificationDeviceModel>
{
}
