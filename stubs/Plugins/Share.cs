// Stand-in for Plugin.Share and Plugin.StoreReview: the share sheet and the store page the phone
// would open are written to standard output as one line.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareOptions
    {
        public string ChooserTitle { get; set; }
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }

    public class ShareImplementation
    {
        public Task<bool> Share(ShareMessage message, ShareOptions options = null)
        {
            Console.WriteLine($"[Share] {options?.ChooserTitle}: {message.Title} | {message.Text?.Replace('\n', ' ')} | {message.Url}");
            return Task.FromResult(true);
        }
    }
}

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        public static StoreReviewImplementation Current { get; } = new StoreReviewImplementation();
    }

    public class StoreReviewImplementation
    {
        public void OpenStoreReviewPage(string appId) => Console.WriteLine($"[StoreReview] open review page of {appId}");
    }
}
