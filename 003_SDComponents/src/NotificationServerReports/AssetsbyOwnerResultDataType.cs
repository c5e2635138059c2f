/*
 * Registers AssetsbyOwnerResult as a workflow data type so that variables of it can be created as
 * single values or arrays.
 */
using System;
using LogicBase.Core;
using LogicBase.Core.Data;
using LogicBase.Core.PropertySheets;
using LogicBase.Framework;
using Alvovio.Workflow.Core;
using Alvovio.Components.AD;

namespace SD.Components.NotificationServer7Reports
{
    #region data type declaration

    public class AssetsbyOwnerResultDataHandler : AbstractDataHandler, IMultipleValueDataHandler
    {
        protected override bool CanConvertFrom(Type type)
        {
            // Accepts only this exact type; a subclass or an array type returns false.
            if (type.Equals(typeof(AssetsbyOwnerResult))) return true;
            return false;
        }

        public override object CreateNew(bool array)
        {
            // The array form starts empty, and the single form has null strings and default Guids.
            if (array) return new AssetsbyOwnerResult[] { };
            return new AssetsbyOwnerResult();
        }
    

        public override Type DataType
        {
            get { return typeof(AssetsbyOwnerResult);}
        }
    }
    #endregion
}
