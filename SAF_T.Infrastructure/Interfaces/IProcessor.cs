/*
 * The contract each master-file processor implements to fill its section of an AuditFile.
 */
using SAF_T.Core;
using SAF_T.DataModel;

namespace SAF_T.Infrastructure.Interfaces
{
    public interface IProcessor
    {
        void ProcessAuditFile(XMLHeaderVM HeaderInfo, AuditFile File);
    }
}
