/*
 * Constructing this subclass initializes the Chartboost SDK with the Google and iOS identifiers
 * and signatures.
 */
using UnityEngine;

public class ChartboostAppleGoogleAmazonApi : ChartboostApi {
    public ChartboostAppleGoogleAmazonApi() {
        Debug.Log("**INI CHARTBOOST");
        Chartboost.init(APP_GOOGLE_ID,APP_GOOGLE_SIGN,APP_IOS_ID,APP_IOS_SIGN,true);
    }
}
