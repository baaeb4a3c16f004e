using Android.App;
using Android.Content;
using PowerSnap.Host;

namespace PowerSnap.Tests;

[Collection("POWERSNAP_SERVER")]
public class MainActivityTests
{
    [Fact]
    public void OnCreate_with_a_push_intent_keeps_the_order_to_open()
    {
        // Start the app as the phone stand-in does: the application, then the launcher activity with the push's extras.
        Phone.Start();
        Phone.Run(() => StartWithPush());

        Assert.Equal("ORD-4417", App.OrderRefNum);
        Assert.Equal("Messaging", App.Type);
        Assert.Equal("Buyer", App.RequestorType);
    }

    private static void StartWithPush()
    {
        var instrumentation = new Instrumentation();
        var application = Instrumentation.NewApplication(typeof(MainApplication), Android.App.Application.Context);
        instrumentation.CallApplicationOnCreate(application);
        var push = new Intent()
            .PutExtra("orderrefnum", "ORD-4417")
            .PutExtra("type", "Messaging")
            .PutExtra("requestortype", "Buyer");
        var activity = instrumentation.NewActivity(typeof(MainActivity), application, push);

        instrumentation.CallActivityOnCreate(activity, null);
    }
}
