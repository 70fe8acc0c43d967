using System.Collections.Generic;

namespace Helpers
{
    /// <summary>
    /// Every setting of the service's config file, by name, so that saving writes them all.
    /// </summary>
    public class Config : Dictionary<string, object>
    {
    }
}
