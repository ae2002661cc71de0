/*
 * Subscribes two static handlers to Firebase Messaging's token and message events. Both handlers
 * have empty bodies, and each call to Start adds another subscription.
 */
using Firebase.Messaging;

public class LocalNotification
{
    public static void Start()
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    public static void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
    {
    }

    public static void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e)
    {
    }
}
