// Plays the phone's part for the Android head: launches SplashActivity on the Android stand-in, pumps
// its main thread, prints each page and dialog shown ("[Page] Name", "[Dialog] Name"; notifications and
// toasts print themselves), and stops when standard input closes. Each input line acts on the shown
// page's view model: "Name" runs its command Name or prints its property Name, "Name argument" runs the
// command with that argument, "Name=value" sets a property, and "? Name" lists the commands and
// properties of the page (or of Name) and the rows shown. A name may be a dotted path, "#i" taking the
// i-th item of a list, from 1 ("Babies#2.Name.Value=Cy"); "List#i Name" runs a command of an item.
// Other lines play the user's finger and the phone: "tap text" taps the row showing text in a list on
// the page or in the side menu, "back" presses the back key, "notifications off" and "notifications on"
// set the phone's setting for the app's notifications, and "notification" taps the newest one shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using Android.App;
using Android.OS;
using AndroidX.Core.App;
using DRALETO.Mobile.Droid;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

// A dialog view shows on a dialog page of its own, over a dimmed background.
FormsAppCompatActivity.PageShown += page => Console.WriteLine(page.GetType().Name == "DialogPage" && ((ContentPage)page).Content is Grid { Children: var views }
    ? $"[Dialog] {views.Last().GetType().Name}" : $"[Page] {page.GetType().Name}");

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

// A tapped notification starts an activity of its own, which then has the back key.
while (!closed && !CrossCurrentActivity.Current.Activity.IsFinishing)
    Looper.RunUntil(() => closed || CrossCurrentActivity.Current.Activity.IsFinishing, TimeSpan.FromMinutes(1));

static void Act(string input)
{
    if (input == "back")
        CrossCurrentActivity.Current.Activity.PerformBackPressed();
    else if (input == "notifications off" || input == "notifications on")
        NotificationManagerCompat.NotificationsEnabled = input == "notifications on";
    else if (input == "notification")
        NotificationManager.Shown.Values.LastOrDefault()?.ContentIntent?.Send();
    else if (input.StartsWith("tap "))
        Tap(input.Substring(4));
    else if (input.Length > 0 && FormsAppCompatActivity.CurrentPage?.BindingContext != null)
        Use(FormsAppCompatActivity.CurrentPage.BindingContext, input);
}

static void Use(object model, string input)
{
    if (input.StartsWith("?"))
    {
        var target = input.Substring(1).Trim().Split('.', StringSplitOptions.RemoveEmptyEntries).Aggregate(model, Step);
        var properties = target?.GetType().GetProperties() ?? new PropertyInfo[0];
        Console.WriteLine("[Commands] " + string.Join(", ", properties.Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)));
        Console.WriteLine("[Properties] " + string.Join(", ", properties.Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)));
        Console.WriteLine("[Rows] " + string.Join(", ", Lists(FormsAppCompatActivity.CurrentPage).SelectMany(Rows).Select(Text)));
        Console.WriteLine("[Menu] " + string.Join(", ", Lists(Menu()?.Flyout).SelectMany(Rows).Select(Text)));
        return;
    }
    input = Regex.Replace(input, @"^([\w.]*#\d+) ", "$1.");
    var split = input.IndexOfAny(new[] { '=', ' ' });
    var path = (split < 0 ? input : input.Substring(0, split)).Split('.');
    var value = split < 0 ? null : input.Substring(split + 1);
    var steps = new List<object> { model };
    foreach (var step in path.Take(path.Length - 1))
        steps.Add(Step(steps.Last(), step));
    var owner = steps.Last();
    var property = owner?.GetType().GetProperties().FirstOrDefault(p => p.Name == path.Last());
    if (property == null)
        Console.WriteLine($"[Unknown] {string.Join(".", path)}");
    else if (split >= 0 && input[split] == '=' && property.PropertyType.IsClass && property.PropertyType != typeof(string))
        property.SetValue(owner, Choice(steps, property.PropertyType, value));
    else if (split >= 0 && input[split] == '=')
        property.SetValue(owner, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value));
    else if (!typeof(ICommand).IsAssignableFrom(property.PropertyType))
        Console.WriteLine($"[{string.Join(".", path)}] " + (property.GetValue(owner) is IEnumerable list && !(list is string)
            ? string.Join(", ", list.Cast<object>().Select(Text)) : property.GetValue(owner)));
    else if (property.GetValue(owner) is ICommand command && command.CanExecute(value))
        command.Execute(value);
}

// "Name" or "Name#i": a property of the object, or the i-th item (from 1) of the list it holds.
static object Step(object target, string step)
{
    var parts = step.Split('#');
    var value = target?.GetType().GetProperties().FirstOrDefault(p => p.Name == parts[0])?.GetValue(target);
    return parts.Length == 1 ? value : (value as IEnumerable)?.Cast<object>().ElementAtOrDefault(int.Parse(parts[1]) - 1);
}

// An item of one of the lists along the path, named by its text ("SelectedLanguage=es", "Race=Asian").
static object Choice(IEnumerable<object> steps, Type type, string value) => steps.Where(o => o != null)
    .SelectMany(o => o.GetType().GetProperties().Select(p => p.GetValue(o))).OfType<IEnumerable>().SelectMany(list => list.Cast<object>())
    .FirstOrDefault(item => type.IsInstanceOfType(item) && Shows(item, value));

static bool Shows(object item, string text) => item != null && (Text(item) == text
    || item.GetType().GetProperties().Any(p => p.PropertyType == typeof(string) && (string)p.GetValue(item) == text));

// What a row or picker shows of an item: its own ToString, or else its first text.
static string Text(object item) => item?.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object)
    ? item?.ToString()
    : item.GetType().GetProperties().Where(p => p.PropertyType == typeof(string)).Select(p => (string)p.GetValue(item)).FirstOrDefault(t => t != null);

// A finger on the row showing the text: the list selects it and reports it tapped. The side menu is
// opened first, as a swipe from the edge does, when the row is there and not on the page.
static void Tap(string text)
{
    var menu = Menu();
    foreach (var page in new[] { FormsAppCompatActivity.CurrentPage, menu?.Flyout })
        foreach (var list in Lists(page))
        {
            var index = Rows(list).ToList().FindIndex(item => Shows(item, text));
            if (index < 0)
                continue;
            if (page == menu?.Flyout && !menu.IsPresented)
            {
                menu.IsPresented = true;
                Tap(text);
            }
            else
                list.NotifyRowTapped(index, null);
            return;
        }
    Console.WriteLine($"[Unknown] {text}");
}

// The side menu, when no modal page covers it.
static FlyoutPage Menu() => Xamarin.Forms.Application.Current.NavigationProxy.ModalStack.Count == 0
    ? Xamarin.Forms.Application.Current.MainPage as FlyoutPage : null;

static IEnumerable<ListView> Lists(Element element) => element == null ? Enumerable.Empty<ListView>()
    : ((IElementController)element).LogicalChildren.SelectMany(Lists).Prepend(element).OfType<ListView>();

static IEnumerable<object> Rows(ListView list) => list.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>();
