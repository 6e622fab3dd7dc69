// Stand-in for the program's hidden-string call, whose code is not part of this repository.
// It decodes nothing: both callers (List.cs) use the result as a font family name, so it
// returns the generic sans-serif family's name for any id.
using System.Drawing;

namespace vJiGl01UUJfXfNWas3
{
    internal static class DyyVDbaRvM1YfIq9il
    {
        internal static string KX0HrYNeb(int id)
        {
            return FontFamily.GenericSansSerif.Name;
        }
    }
}
