/*
 * Wraps the MAUI permission, geolocation and geocoding calls so that no exception reaches the
 * caller. Each permission method checks the current status, asks the user only when that status is
 * not Granted and returns the final status, or Disabled if any step throws. The location methods
 * return null, or an empty string, on failure.
 */
namespace PowerSnap.Helpers;

public static class PermissionHelper
{
    public static async Task<PermissionStatus> GetCameraPermissionStatus()
    {
        var cameraResult = PermissionStatus.Disabled;

        try
        {
            // Create a new TaskCompletionSource
            TaskCompletionSource<PermissionStatus> tcs = new TaskCompletionSource<PermissionStatus>();

            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            // Any status other than Granted, such as Denied or Unknown, leads to a request; the
            // method then returns whatever the request gives back.
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Camera>();
            }

            // The completion source is completed at once, so awaiting its task returns the status
            // straight away.
            tcs.SetResult(status);

            return await tcs.Task;
        }
        catch
        {
            // Any exception from the check or the request is caught and reported as Disabled.
            return cameraResult;
        }
    }

    public static async Task<PermissionStatus> GetMediaPermissionStatus()
    {
        var mediaResult = PermissionStatus.Disabled;
        try
        {
            // Create a new TaskCompletionSource
            TaskCompletionSource<PermissionStatus> tcs = new TaskCompletionSource<PermissionStatus>();

            var status = await Permissions.CheckStatusAsync<Permissions.Photos>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Photos>();
            }

            tcs.SetResult(status);

            return await tcs.Task;
        }
        catch
        {
            return mediaResult;
        }
    }

    public static async Task<PermissionStatus> GetContactsStatus()
    {
        var contactsResult = PermissionStatus.Disabled;
        PermissionStatus status = new PermissionStatus();
        try
        {
            // Create a new TaskCompletionSource
            TaskCompletionSource<PermissionStatus> tcs = new TaskCompletionSource<PermissionStatus>();
            status = await Permissions.CheckStatusAsync<Permissions.ContactsRead>();
            if (status != PermissionStatus.Granted)
            {
                // Here the request runs through the main page's dispatcher, and the lambda writes
                // the outer status variable that is returned below.
                await Application.Current.MainPage.Dispatcher.DispatchAsync(async () =>
                {
                    status = await Permissions.RequestAsync<Permissions.ContactsRead>();
                });
            }

            tcs.SetResult(status);

            return await tcs.Task;
        }
        catch
        {
            // Also reached when Application.Current or its MainPage is null, because the dispatch
            // call then throws.
            return contactsResult;
        }
    }

    public static async Task<PermissionStatus> GetLocationPermissionStatus()
    {
        var locationResult = PermissionStatus.Disabled;

        try
        {
            // Create a new TaskCompletionSource
            TaskCompletionSource<PermissionStatus> tcs = new TaskCompletionSource<PermissionStatus>();

            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }

            tcs.SetResult(status);

            return await tcs.Task;
        }
        catch
        {
            return locationResult;
        }
    }

    public static async Task<Location> GetLocation()
    {
        Location locationDetails = null;

        try
        {
            // Asks for the best accuracy. Any exception gives null, so callers must check the
            // result.
            var request = new GeolocationRequest(GeolocationAccuracy.Best);
            var location = await Geolocation.GetLocationAsync(request);

            TaskCompletionSource<Location> tcs = new TaskCompletionSource<Location>();
            tcs.SetResult(location);
            return await tcs.Task;
        }
        catch
        {
            return locationDetails;
        }
    }


    public static async Task<string> GetLocationDetails(double latitude, double longitude)
    {
        string locationDetails = string.Empty;

        try
        {
            // Reverse-geocodes the coordinates and keeps only the AdminArea of the first
            // placemark, the top-level administrative region.
            var placemarks = await Geocoding.GetPlacemarksAsync(latitude, longitude);

            var placemark = placemarks?.FirstOrDefault();

            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
            // If there is no placemark this gives null, while an exception gives the empty string
            // from the catch, so callers see two different empty results.
            tcs.SetResult(placemark?.AdminArea);
            return await tcs.Task;
        }
        catch
        {
            return locationDetails;
        }
    }
}
