/// <summary>
/// Builds one shared T with its parameterless constructor on the first Instance read and returns
/// that same object afterwards.
/// </summary>
public class CSingleton<T> where T : new()
{
    private static T instance;

    private CSingleton()
    {
    }

    public static T Instance
    {
        get
        {
            if( instance == null )
            {
                instance = new T();
            }
            return instance;
        }
    }
}
