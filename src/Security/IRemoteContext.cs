/*
 * Contracts for a remote security context, the factory that creates one from integer package and
 * attribute values, and a variant that carries an error.
 */
using System;

namespace CYRIVO.Services.Security
{
	public interface IRemoteContext
	{
        byte[] Token { get; }
        bool ContinueProcessing { get; }
        void Initialize(byte[] inToken);
	}

    public interface IRemoteContextFactory
    {
        IRemoteContext CreateInstance(int enumPackage, int enumContextAttributes);
    }

    public interface IRemoteErrorContext : IRemoteContext
    {
        Exception Error { get; }
    }
}
