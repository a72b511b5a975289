#pragma warning disable CS0108
#nullable enable

internal interface IPageSource {
RenderContext2 GetPage();
}
