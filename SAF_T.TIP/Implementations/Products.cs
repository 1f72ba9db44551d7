/*
 * Supplies no product data: LoadData consults Helper.ShouldSkipNode with the class name and header
 * comment, then returns null.
 */
using System.Data;
using SAF_T.DataModel;
using SAF_T.FlatModels;
using SAF_T.TIP.Implementations.Base;
using SAF_T.TIP.Interfaces;

namespace SAF_T.TIP.Implementations
{
    public class Products : BaseWriter<FlatProduct>, ITipWriter
    {
        public override DataSet LoadData(XMLHeaderVM headerInfo)
        {
            Helper.ShouldSkipNode(GetType().Name, headerInfo.HeaderComment, "");
            return null;
        }
    }
}
