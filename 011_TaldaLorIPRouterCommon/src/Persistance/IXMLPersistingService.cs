/*
 * Contract for saving any object through a stream writer and loading it back from a stream reader.
 */
using System.IO;

namespace TaldaLor.IP.Router.Common.Persistance
{
    public interface IXMLPersistingService
    {
        void Persist<T>(T objectToPersist, StreamWriter streamWriter);

        T Load<T>(StreamReader streamReader);
    }
}
