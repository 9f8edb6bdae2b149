// Stand-in for the Android host's Android.OS.Bundle: the saved state, which a first start has none of.
namespace Android.OS
{
    public class Bundle
    {
    }
}

// Namespaces that the files import and use nothing from.
namespace Android.Graphics
{
}

namespace Android.Runtime
{
}
