/*
 * Holds a score string, its color and a size for binding, raising PropertyChanged with the
 * property's name only when a setter gets a value different from the stored one.
 */
using System;
using System.ComponentModel;

namespace PowerSnap.ViewModels;

public class AppRatingScore : INotifyPropertyChanged
{
    private string _score;
    private Microsoft.Maui.Graphics.Color _color;
    private int _scoreSize;

    public string Score
    {
        get => _score;
        set
        {
            // Ordinal comparison counts a value that differs only in letter case as a change.
            if (string.Equals(_score, value, StringComparison.Ordinal))
                return;

            _score = value;
            OnPropertyChanged(nameof(Score));
        }
    }

    public Microsoft.Maui.Graphics.Color Color
    {
        get => _color;
        set
        {
            // Static Equals accepts null on either side, so setting or clearing the color does not
            // throw.
            if (Equals(_color, value))
                return;

            _color = value;
            OnPropertyChanged(nameof(Color));
        }
    }

    public int ScoreSize
    {
        get => _scoreSize;
        set
        {
            if (_scoreSize == value)
                return;

            _scoreSize = value;
            OnPropertyChanged(nameof(ScoreSize));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        // With no subscribers the event is null and nothing is raised.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
