/// <summary>
/// 界面包装: what the tutorial asks of the screen it runs on.
/// </summary>
public interface IUIWrapper
{
    void Control(string param);
    void Pause();
    void Resume();
}
