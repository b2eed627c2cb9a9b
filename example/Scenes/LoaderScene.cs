using TimeManagerEngine;
using static Example.SceneBuilder;

namespace Example
{
    // Every scene change goes through here: it loads Player.I.NextScene.
    public static class LoaderScene
    {
        public static void Build()
        {
            Obj("Loader").AddComponent<Loader>();
        }
    }
}
