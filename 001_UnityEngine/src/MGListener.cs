using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

// класс для передачи ошибок и информации из патчера в отдельную программу обработки
public class MGListener : TraceListener
{
    private int capacity;
    private LinkedList<string> traces;

    public MGListener(int capacity)
    {
        this.capacity = capacity;
        this.traces = new LinkedList<string>();
    }

    public override void Write(string message)
    {
        lock (traces)
        {
            if (traces.Last == null)
            {
                traces.AddLast(message);
                return;
            }
            traces.Last.Value += message;
        }
    }

    public override void WriteLine(string message)
    {
        lock (traces)
        {
            if (traces.Count >= capacity)
            {
                traces.RemoveFirst();
            }
            traces.AddLast(message);
        }
    }

    public void ExportTo(TextWriter output)
    {
        lock (traces)
        {
            foreach (string message in traces)
            {
                output.WriteLine(message);
            }
        }
    }
}
