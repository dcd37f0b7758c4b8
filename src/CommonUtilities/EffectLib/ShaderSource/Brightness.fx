// BrightnessEffect: Brightness is added to each channel, then Contrast scales each
// channel's distance from mid-grey by 1 + Contrast. The input is premultiplied.

sampler2D Input : register(s0);
float InvWidth : register(c0);
float InvHeight : register(c1);
float Brightness : register(c3);
float Contrast : register(c4);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 color = tex2D(Input, uv);
    float3 rgb = color.a > 0 ? color.rgb / color.a : color.rgb;
    rgb = lerp(0.5, rgb + Brightness, 1 + Contrast);
    return float4(saturate(rgb) * color.a, color.a);
}

// ps_2_0, translated by hand into ShaderBytecode/Brightness.fx.ps:
//   def c2, 0.5, 1, 0, 0
//   dcl t0.xy
//   dcl_2d s0
//   texld r0, t0, s0
//   rcp r1.w, r0.w
//   mul r1.xyz, r0, r1.w
//   cmp r0.xyz, -r0.w, r0, r1
//   add r0.xyz, r0, c3.x
//   add r1.x, c4.x, c2.y
//   lrp_sat r2.xyz, r1.x, r0, c2.x
//   mul r0.xyz, r2, r0.w
//   mov oC0, r0
