/// <summary>
/// Holds the Chartboost app identifiers and signatures for each store and hands out one lazily
/// created instance. The first GetInstance call builds a ChartboostAppleGoogleAmazonApi, and its
/// constructor initializes the SDK.
/// </summary>
public class ChartboostApi {
    protected const string APP_IOS_ID = "CHARTBOOST_IOS_APP_ID";
    protected const string APP_IOS_SIGN = "CHARTBOOST_IOS_APP_SIGNATURE";
    
    protected const string APP_GOOGLE_ID = "CHARTBOOST_GOOGLE_APP_ID";    
    protected const string APP_GOOGLE_SIGN = "CHARTBOOST_GOOGLE_APP_SIGNATURE";
    
    protected const string APP_AMAZON_ID = "CHARTBOOST_AMAZON_APP_ID";    
    protected const string APP_AMAZON_SIGN = "CHARTBOOST_AMAZON_APP_SIGNATURE";
    
    private static ChartboostApi _instance;

    protected ChartboostApi() {
        
    }
    
    public static ChartboostApi GetInstance() {
        if (_instance == null) {
            _instance = new ChartboostAppleGoogleAmazonApi();
        }
        return _instance;
    }

}
