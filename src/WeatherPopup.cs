/// <summary>
/// Popup_Weather (UIControlManager.ShowWeather, which covers with Info/Weather1-6 the choices the
/// oasis level has not opened). Its buttons set the time of day (DayOn, NightOn, DawnOn) or the
/// weather (SunnyDayOn, RainOn, SnowOn, RainbowOn, AuroraOn) through SuperManager, which saves
/// the choice.
/// </summary>
public class WeatherPopup : WindowPanel
{
    public void SetDay(string name)
    {
        SuperManager.ins.ChangeEvironment(name, true);
    }

    public void SetWeather(string name)
    {
        SuperManager.ins.ChangeEvironment(name, false);
    }
}
