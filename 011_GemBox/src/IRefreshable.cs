#nullable disable

interface IRefreshable
{
	void __n17bb4f405fa230cfc903b12a();
}
