// Phone stand-in host: the phone's clipboard, in memory.
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace PowerSnap.Host
{
    public class PhoneClipboard : IClipboard
    {
        private string _text;

        public bool HasText => !string.IsNullOrEmpty(_text);

        public event EventHandler<EventArgs> ClipboardContentChanged;

        public Task SetTextAsync(string text)
        {
            _text = text;
            Phone.Print($"clipboard: {text}");
            ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task<string> GetTextAsync()
        {
            return Task.FromResult(_text);
        }
    }
}
