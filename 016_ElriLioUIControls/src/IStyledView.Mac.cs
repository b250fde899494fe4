/*
 * Looks up a factory by key and builds an IStyledView from an object. It returns null when the key
 * is null or unregistered, and Add throws on a duplicate key.
 */
using System; 
using System.Collections.Generic;
using AppKit; 

namespace ElriLio.UIControls
{
    public class ViewMapper
    {
        private Dictionary<object, Func<object, IStyledView>> _mapping;

        public ViewMapper()
        {
            _mapping = new Dictionary<object, Func<object, IStyledView>>();
        }

        public IStyledView GetView(object pKey, object pObject)
        {
            Func<object, IStyledView> funct = null;
            if(_mapping != null && pKey != null && _mapping.TryGetValue(pKey, out funct))
            {
                return funct?.Invoke(pObject);
            }
            return null;
        }

        public void Add(object pKey, Func<object, IStyledView> pViewCreationFunct)
        {
            _mapping.Add(pKey, pViewCreationFunct);
        }
    }
}
