using strange.extensions.context.impl;

namespace CyneRen.App
{
    /// <summary>
    /// The App scene's root: creates the AppContext, which binds the shared services and adds the
    /// menu scene.
    /// </summary>
    public class AppContextView : ContextView
    {
        void Awake()
        {
            context = new AppContext(this);
        }
    }
}
