
internal delegate object ResultFormatter(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter);
