/*
 * Lists the names of files directly inside a folder whose extension matches exactly, with the
 * extension optionally cut off.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Terminal.Functions
{
    class FileControl
    {
        public static List<string> GetFileList(string path, string extension, bool removeExtension)
        {
            List<string> fileList = new List<string>();

            //폴더 경로 지정
            DirectoryInfo info = new DirectoryInfo(path);

            //폴더내 모든 파일 정보
            foreach (FileInfo file in info.GetFiles())
            {
                // Extension includes the dot and Equals is case-sensitive, so ".macro" matches
                // "a.macro" but not "a.MACRO".
                if (file.Extension.Equals(extension))
                {
                    if (removeExtension)
                    {
                        // Example: "test.macro" with ".macro" keeps the first 10 - 6 = 4
                        // characters, giving "test".
                        fileList.Add(file.Name.Substring(0, file.Name.Length - extension.Length));
                    }
                    else
                    {
                        fileList.Add(file.Name);
                    }
                }
            }
            return fileList;
        }
    }
}
