/*
 * Registers GetAssetDetailsfromCMDBResult with the LogicBase data layer: the handler names the
 * type, makes a fresh instance or a zero-length array of it, and reports no type as convertible.
 */
namespace SD.DataTypesCore.Data.Common {
    
    
    public class GetAssetDetailsfromCMDBResultDataHandler : LogicBase.Core.Data.AbstractDataHandler, LogicBase.Core.Data.IMultipleValueDataHandler {
        
        public override object CreateNew(bool array) {
            if (array) {
                return new GetAssetDetailsfromCMDBResult[0];
            }
            else {
                return new GetAssetDetailsfromCMDBResult();
            }
        }
        
        /// <summary>
        /// Returns false regardless of the argument.
        /// </summary>
        protected override bool CanConvertFrom(System.Type type) {
            return false;
        }
        
        public override System.Type DataType {
            get {
                return typeof(GetAssetDetailsfromCMDBResult);
            }
        }
    }
}
