using System;

internal sealed class GrayscaleConfigurationSource:ConfigurationSourceBase{
public GrayscaleConfigurationSource():base(ColorMatrices.GetGrayscaleMatrix()){}}
