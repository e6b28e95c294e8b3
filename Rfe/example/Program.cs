using System;
using Rfe;
using Rfe.SpectrumAnalyzer;

// Lists each spectrum analyzer model, then the CP210x driver and ports found on this machine.
foreach (Rfe.SpectrumAnalyzer.Model model in Enum.GetValues<Rfe.SpectrumAnalyzer.Model>())
{
    Console.WriteLine($"{model.Name(),-8} {model.MinFreq().MHzDouble,8} - {model.MaxFreq().MHzDouble,6} MHz" +
                      $"   span {model.MinSpan().KHzDouble,5} kHz - {model.MaxSpan().MHz,3} MHz" +
                      $"{(model.IsPlusModel() ? "   Plus" : "")}{(model.HasWifiAnalyzer() ? "   Wi-Fi analyzer" : "")}");
}

Console.WriteLine($"CP210x driver installed: {SerialPort.IsSilabsCp210xDriverInstalled()}");
var ports = SerialPort.SilabsCp210xPortNames();
Console.WriteLine($"CP210x ports: {(ports.Count == 0 ? "none" : string.Join(", ", ports))}");
