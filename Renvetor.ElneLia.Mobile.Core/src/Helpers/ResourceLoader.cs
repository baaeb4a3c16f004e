using System.Text.Json;

namespace Renvetor.ElneLia.Mobile.Core.Helpers
{
    public static class ResourceLoader
    {
        /// <summary>
        /// Processes the json response for any service errors.
        /// </summary>
        /// <param name="jsonResponse">The json response.</param>
        /// <returns>(The cleaned up json, error code string and error description string).</returns>
        public static (string, string, string) CheckErrorResponse(string jsonResponse)
        {
            // Backslashes go first so that \"{ becomes "{, which the next two replacements unwrap.
            // This also drops backslashes inside ordinary string values.
            jsonResponse = jsonResponse.Replace("\\", string.Empty);
            jsonResponse = jsonResponse.Replace("}\"", "}");
            jsonResponse = jsonResponse.Replace("\"{", "{");

            var errorCode = string.Empty;
            var errorDescription = string.Empty;

            // Parse throws JsonException on malformed input, and nothing here catches it.
            using (var jdoc = JsonDocument.Parse(jsonResponse))
            {
                // Only a single error is expected, so read the code and description of the Error property.
                if (jdoc.RootElement.TryGetProperty("Message", out var message)
                    && message.TryGetProperty("Error", out var error))
                {
                    // A missing property leaves an empty string. GetString returns null for a JSON
                    // null and throws if the value is not a string.
                    if (error.TryGetProperty("ErrorCode", out var errorCodeProperty))
                    {
                        errorCode = errorCodeProperty.GetString();
                    }

                    if (error.TryGetProperty("ErrorDescription", out var errorDescriptionProperty))
                    {
                        errorDescription = errorDescriptionProperty.GetString();
                    }
                }
            }

            return (jsonResponse, errorCode, errorDescription);
        }
    }
}
