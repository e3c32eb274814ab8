// TextOnGlass: the label texture on a glass pane that reflects the cube map, brightened by highlight.
float highlight;
float4x4 worldViewProjection;
texture g_cubeMapTexture;
texture g_LabelTexture;
samplerCUBE CubeSampler = sampler_state { Texture = <g_cubeMapTexture>; };
sampler LabelSampler = sampler_state { Texture = <g_LabelTexture>; };

void VS(float4 position : POSITION, float2 tex : TEXCOORD0, out float4 oPosition : POSITION, out float2 oTex : TEXCOORD0, out float3 oDirection : TEXCOORD1)
{
	oPosition = mul(position, worldViewProjection);
	oTex = tex;
	oDirection = position.xyz;
}

float4 PS(float2 tex : TEXCOORD0, float3 direction : TEXCOORD1) : COLOR
{
	return tex2D(LabelSampler, tex) + 0.2 * texCUBE(CubeSampler, direction) + highlight;
}

technique TextOnGlass
{
	pass P0
	{
		VertexShader = compile vs_2_0 VS();
		PixelShader = compile ps_2_0 PS();
	}
}
