// BrightnessSaturationEffect: Brightness and Contrast as in Brightness.fx, then Saturation
// as in Saturation.fx. The input is premultiplied.

sampler2D Input : register(s0);
float Brightness : register(c3);
float Contrast : register(c4);
float Saturation : register(c5);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 color = tex2D(Input, uv);
    float3 rgb = color.a > 0 ? color.rgb / color.a : color.rgb;
    rgb = lerp(0.5, rgb + Brightness, 1 + Contrast);
    float grey = dot(rgb, float3(0.2126, 0.7152, 0.0722));
    rgb = lerp(grey, rgb, 1 + Saturation);
    return float4(saturate(rgb) * color.a, color.a);
}

// ps_2_0, translated by hand into ShaderBytecode/BrightnessSaturation.fx.ps:
//   def c2, 0.5, 1, 0, 0
//   def c6, 0.2126, 0.7152, 0.0722, 0
//   dcl t0.xy
//   dcl_2d s0
//   texld r0, t0, s0
//   rcp r1.w, r0.w
//   mul r1.xyz, r0, r1.w
//   cmp r0.xyz, -r0.w, r0, r1
//   add r0.xyz, r0, c3.x
//   add r1.x, c4.x, c2.y
//   lrp r2.xyz, r1.x, r0, c2.x
//   dp3 r1.y, r2, c6
//   add r1.z, c5.x, c2.y
//   lrp_sat r3.xyz, r1.z, r2, r1.y
//   mul r0.xyz, r3, r0.w
//   mov oC0, r0
