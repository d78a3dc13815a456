// Plays the phone's part for the Android head: launches SplashActivity on the Android stand-in, pumps
// its main thread, prints each page shown ("[Page] Name"; notifications and toasts print themselves),
// and stops when standard input closes. Each input line acts on the shown page's view model:
// "Name" runs its command Name, "Name argument" runs it with that argument, "Name=value" sets a
// property, and "?" lists the commands and properties.
using System;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Android.OS;
using DRALETO.Mobile.Droid;
using Xamarin.Forms.Platform.Android;

FormsAppCompatActivity.PageShown += page => Console.WriteLine($"[Page] {page.GetType().Name}");

var activity = new SplashActivity();
activity.PerformCreate(null);
activity.PerformResume();

var closed = false;
new Thread(() =>
{
    var input = new System.IO.StreamReader(Console.OpenStandardInput());
    string line;
    while ((line = input.ReadLine()) != null)
    {
        var text = line.Trim();
        Looper.Post(() => Act(text));
    }
    Looper.Post(() => closed = true);
}) { IsBackground = true }.Start();

while (!closed && !activity.IsFinishing)
    Looper.RunUntil(() => closed || activity.IsFinishing, TimeSpan.FromMinutes(1));

static void Act(string input)
{
    var model = FormsAppCompatActivity.CurrentPage?.BindingContext;
    if (model == null || input.Length == 0)
        return;
    var properties = model.GetType().GetProperties();
    if (input == "?")
    {
        Console.WriteLine("[Commands] " + string.Join(", ", properties.Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)));
        Console.WriteLine("[Properties] " + string.Join(", ", properties.Where(p => p.CanWrite && !typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)));
        return;
    }
    var split = input.IndexOfAny(new[] { '=', ' ' });
    var name = split < 0 ? input : input.Substring(0, split);
    var value = split < 0 ? null : input.Substring(split + 1);
    var property = properties.FirstOrDefault(p => p.Name == name);
    if (property == null)
        Console.WriteLine($"[Unknown] {name}");
    else if (split >= 0 && input[split] == '=' && property.PropertyType.IsClass && property.PropertyType != typeof(string))
        property.SetValue(model, Choice(model, property.PropertyType, value));
    else if (split >= 0 && input[split] == '=')
        property.SetValue(model, Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
    else if (property.GetValue(model) is ICommand command && command.CanExecute(value))
        command.Execute(value);
}

// An item of one of the view model's lists, named by any of its text properties ("SelectedLanguage=es").
static object Choice(object model, Type type, string value) => model.GetType().GetProperties()
    .Select(p => p.GetValue(model)).OfType<System.Collections.IEnumerable>().SelectMany(list => list.Cast<object>())
    .FirstOrDefault(item => type.IsInstanceOfType(item) && type.GetProperties().Any(p => p.PropertyType == typeof(string) && (string)p.GetValue(item) == value));
