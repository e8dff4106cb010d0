/*
 * Works out which submit button was pressed. Candidate names come from the posted "ActionName"
 * values, and the first name with a matching "ActionName.{name}" field, or with both ".x" and ".y"
 * fields from an image input, is returned.
 */
using System.Web.Mvc;

namespace Lorsavik.Web.Flow
{
    public class ActionNameBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var actionName = bindingContext.ValueProvider.GetValue("ActionName");
            if (actionName != null)
            {
                foreach (var name in (string[])actionName.RawValue)
                {
                    if (bindingContext.ValueProvider.GetValue(string.Format("ActionName.{0}", name)) != null || (bindingContext.ValueProvider.GetValue(string.Format("ActionName.{0}.x", name)) != null && bindingContext.ValueProvider.GetValue(string.Format("ActionName.{0}.y", name)) != null)) // an image input sends "NameOfInput.x" and "NameOfInput.y"
                    {
                        return name;
                    }
                }
            }
            // Null when no "ActionName" value was posted or when no candidate has a matching
            // field.
            return null;
        }
    }
}
