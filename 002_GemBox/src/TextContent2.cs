internal interface TextContent2 {
    FontFileRef2 CreateHandle();
}
