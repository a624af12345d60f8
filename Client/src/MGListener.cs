/*
 * Keeps the most recent trace lines in memory as a bounded queue so they can be written out later.
 * Write builds one line across several calls until WriteLine ends it, and the oldest line is
 * dropped once capacity is reached. ExportTo copies every stored line to a writer. Each method
 * locks the list, so several threads may trace at once.
 */
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

// класс для передачи ошибок и информации из патчера в отдельную программу обработки
public class MGListener : TraceListener
{
    private int capacity;
    private LinkedList<string> traces;
    /// <summary>
    /// True while the last stored line was started by Write and not yet ended: Write("a"),
    /// Write("b"), WriteLine("c") leave one entry, "abc".
    /// </summary>
    private bool lineOpen;

    public MGListener(int capacity)
    {
        this.capacity = capacity;
        this.traces = new LinkedList<string>();
    }

    public override void Write(string message)
    {
        lock (traces)
        {
            if (traces.Last == null || !lineOpen)
            {
                if (traces.Count >= capacity && traces.Count > 0)
                {
                    traces.RemoveFirst();
                }
                traces.AddLast(message);
                lineOpen = true;
                return;
            }
            traces.Last.Value += message;
        }
    }

    public override void WriteLine(string message)
    {
        lock (traces)
        {
            if (lineOpen && traces.Last != null)
            {
                traces.Last.Value += message;
                lineOpen = false;
                return;
            }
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
