// Stand-in for the Google Play services Java wrapper's Status type, which the Result interface in the game's sources names.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
