/*
 * Makes a property's editability depend on a delegate that is run each time Visibility is read, so
 * the answer follows the program's current state: true gives Normal and anything else gives
 * NotEditable.
 */
using System;

using lordaNor.Forms.Editor.Attributes;

namespace lordaNor.Forms.Editor.Attributes
{
  class WyConditionalEditableAttribute : WyEditableAttribute
  {
    public delegate bool ConditionalEditableDelegate();

    private readonly ConditionalEditableDelegate _conditionalEditableDelegate;

    /// <summary>
    /// Evaluates the delegate and returns the result
    /// </summary>
    public override VisibilityMode Visibility
    {
      get
      {
        // The null check covers the object constructor, which sets no delegate; an instance built
        // that way always reports NotEditable.
        if (_conditionalEditableDelegate != null && _conditionalEditableDelegate())
        {
          return WyEditableAttribute.VisibilityMode.Normal;
        }
        return WyEditableAttribute.VisibilityMode.NotEditable;
      }
    }

    public WyConditionalEditableAttribute(ConditionalEditableDelegate conditionalEditableDelegate)
    {
      if (conditionalEditableDelegate == null)
      {
        throw new ArgumentNullException("Conditional editable delegate may not be null");
      }

      _conditionalEditableDelegate = conditionalEditableDelegate;
    }

    /// <summary>
    /// Constructor for the spec sheet reader
    /// </summary>
    public WyConditionalEditableAttribute(Object o)
    {
    }
  }
}
