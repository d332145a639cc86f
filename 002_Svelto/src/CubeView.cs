/*
 * A placed cube's look in a battle: whether it shows. Nothing is drawn here (the chunk's mesh
 * updater builds the meshes), so a refresh has nothing to redraw; a recycled view is hidden until
 * its cube is shown again.
 */
internal sealed class CubeView
{
    public bool visible;

    public void Refresh()
    {
    }

    public void Recycle()
    {
        visible = false;
    }
}
