/*
 * Contract for an enumerable set of FileSerializer objects, looked up by integer id or by name,
 * with a settable version and a Refresh call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using POL.Crypt;

namespace FF11.Resources
{
    public interface IFileCollection : IEnumerable<FileSerializer>
    {
        FileSerializer this[int id]{ get;}
        FileSerializer this[string name]{ get;}
        int Version{ get;set;}
        void Refresh();
    }
}
