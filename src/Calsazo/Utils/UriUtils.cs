using System;

namespace Calsazo.Utils
{
	public static class UriUtils
	{
		/// <summary>
		/// True when the address's host is the domain's host or one of its subdomains, e.g.
		/// "www.example.org" is in "example.org", but "badexample.org" is not.
		/// </summary>
		public static bool IsInDomain(Uri uri, Uri domain)
		{
			string host = uri.Host.ToLowerInvariant();
			string domainHost = domain.Host.ToLowerInvariant();

			return host == domainHost || host.EndsWith("." + domainHost);
		}
	}
}
