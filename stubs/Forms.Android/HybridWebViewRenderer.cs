// Stand-in for XLabs.Forms' HybridWebViewRenderer (a renderer): the device draws no native views,
// so it holds nothing.
namespace XLabs.Forms.Controls
{
    public class HybridWebViewRenderer
    {
    }
}
