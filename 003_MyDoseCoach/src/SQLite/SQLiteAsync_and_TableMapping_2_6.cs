using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using SQLite;

namespace SQLite
{
    /// <summary>
    /// ReadOnly through PrivateCache match SQLite's native SQLITE_OPEN_* bit values.
    /// </summary>
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 0x00000001,
        ReadWrite = 0x00000002,
        Create = 0x00000004,
        NoMutex = 0x00008000,
        FullMutex = 0x00010000,
        SharedCache = 0x00020000,
        PrivateCache = 0x00040000,
        ProtectionComplete = 0x00100000,
        ProtectionCompleteUnlessOpen = 0x00200000,
        /// <summary>
        /// 0x00300000 is Complete and CompleteUnlessOpen together. Compare the masked protection
        /// bits for equality rather than using HasFlag.
        /// </summary>
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        ProtectionNone = 0x00400000
    }

    public enum NotifyTableChangedAction
    {
        Insert,
        Update,
        Delete
    }

    public enum CreateTableResult
    {
        Created,
        Migrated
    }

    [Flags]
    public enum CreateFlags
    {
        None = 0,
        ImplicitPK = 1,
        ImplicitIndex = 2,
        /// <summary>
        /// Equals ImplicitPK | ImplicitIndex, i.e. 1 | 2.
        /// </summary>
        AllImplicit = 3,
        AutoIncPK = 4,
        FullTextSearch3 = 0x100,
        FullTextSearch4 = 0x200
    }

}
