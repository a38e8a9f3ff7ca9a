// Stand-in for Unity's ads module (UnityEngine.Advertisements): no ad network. It prints the ad it
// was asked to show and counts the ads shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static int shown;

        public static void Show(string placementId)
        {
            shown++;
            System.Console.WriteLine("Ad shown: " + placementId);
        }
    }
}
