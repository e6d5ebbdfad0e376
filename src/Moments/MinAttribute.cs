using UnityEngine;

namespace Moments
{
  /// <summary> Indicates that the <c>float</c> field be greater than some value. </summary>
  public sealed class MinAttribute : PropertyAttribute
  {
    public readonly float min;
    
    /// <summary>
    /// Stores the lower bound the marked field is meant to respect.
    /// </summary>
    public MinAttribute (float min)
    {
      this.min = min;
    }
  }
}
