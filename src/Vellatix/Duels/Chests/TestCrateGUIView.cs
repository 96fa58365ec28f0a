/*
 * Forwards Create and Open to the TestCrateView singleton's CreateCrate and OpenCrate.
 */
namespace Vellatix.Duels
{
    public class TestCrateGUIView : GUIView
    {
        public void Create()
        {
            Singleton<TestCrateView>.instance.CreateCrate();
        }

        public void Open()
        {
            Singleton<TestCrateView>.instance.OpenCrate();
        }
    }
}
