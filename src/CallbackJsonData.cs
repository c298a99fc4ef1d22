/// <summary>
/// Takes LitJson data; ChannelSDK passes null when a request fails.
/// </summary>
public delegate void CallbackJsonData(LitJson.JsonData data);
