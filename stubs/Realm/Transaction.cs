// Stands in for Realm's Transaction (Realm .NET): a write that is kept on Commit and dropped otherwise.
using System;

namespace Realms
{
    public class Transaction : IDisposable
    {
        private readonly Realm _realm;
        private bool _committed;

        internal Transaction(Realm realm) => _realm = realm;

        public void Commit()
        {
            _realm.Write();
            _committed = true;
        }

        public void Dispose()
        {
            if (!_committed)
                _realm.Rollback();
            _committed = true;
        }
    }
}
