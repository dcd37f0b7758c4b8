// SaturationEffect: Hue turns each colour around the grey axis (1,1,1) by Hue degrees,
// then Saturation scales each channel's distance from the pixel's luminance by
// 1 + Saturation. The input is premultiplied.

sampler2D Input : register(s0);
float InvWidth : register(c0);
float InvHeight : register(c1);
float Hue : register(c3);
float Saturation : register(c4);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 color = tex2D(Input, uv);
    float3 rgb = color.a > 0 ? color.rgb / color.a : color.rgb;
    float s, c;
    sincos(radians(Hue), s, c);
    float k = (1 - c) / 3;
    float3 w = float3(c + k, k - s * 0.57735027, k + s * 0.57735027);
    rgb = float3(dot(rgb, w), dot(rgb, w.zxy), dot(rgb, w.yzx));
    float grey = dot(rgb, float3(0.2126, 0.7152, 0.0722));
    rgb = lerp(grey, rgb, 1 + Saturation);
    return float4(saturate(rgb) * color.a, color.a);
}

// ps_2_0, translated by hand into ShaderBytecode/Saturation.fx.ps
// (sincos takes -pi..pi, so the angle is first brought into that range):
//   def c2, 0.0027777778, 0.5, 6.2831855, -3.1415927
//   def c5, -1.5500992e-06, -2.1701389e-05, 0.0026041667, 0.00026041668
//   def c6, -0.020833334, -0.125, 1, 0.5
//   def c7, 0.2126, 0.7152, 0.0722, 0.57735027
//   def c8, 0.33333334, 1, 0, 0
//   dcl t0.xy
//   dcl_2d s0
//   texld r0, t0, s0
//   rcp r1.w, r0.w
//   mul r1.xyz, r0, r1.w
//   cmp r0.xyz, -r0.w, r0, r1
//   mad r1.x, c3.x, c2.x, c2.y
//   frc r1.x, r1.x
//   mad r1.x, r1.x, c2.z, c2.w
//   sincos r2.xy, r1.x, c5, c6
//   add r1.x, c8.y, -r2.x
//   mul r1.x, r1.x, c8.x
//   add r3.x, r2.x, r1.x
//   mad r3.y, r2.y, -c7.w, r1.x
//   mad r3.z, r2.y, c7.w, r1.x
//   dp3 r1.x, r0, r3
//   dp3 r1.y, r0, r3.zxyw
//   dp3 r1.z, r0, r3.yzxw
//   dp3 r2.x, r1, c7
//   add r2.y, c4.x, c8.y
//   lrp_sat r3.xyz, r2.y, r1, r2.x
//   mul r0.xyz, r3, r0.w
//   mov oC0, r0
