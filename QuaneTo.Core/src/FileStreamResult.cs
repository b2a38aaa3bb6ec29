/*
 * Holds a file's stream together with its content type, path and name, all set at once through the
 * constructor.
 */
using System;
using System.IO;
using System.Net.Http;

namespace QuaneTo.Core
{     
    public class FileStreamResult
    {
        public Stream FileStream { get; set; }

        public String ContentType { get; set; }

        public String Path { get; set; }

        public String Name { get; set; }

        public FileStreamResult(Stream fileStream, String contentType, String path, String name)
        {
            FileStream = fileStream;
            ContentType = contentType;
            Path = path;
            Name = name;
        }
    }
}
