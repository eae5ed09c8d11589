/*
 * Declares a MonoSingleton for guides whose Init method has an empty body.
 */
namespace Dorrimex.UI.Guide
{
    public class GuideManager : MonoSingleton<GuideManager>
    {
        public void Init()
        {

        }
    }
}
