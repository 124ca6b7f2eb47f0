/*
 * Keeps a value only as a Base64 string in which each UTF-8 byte of its ToString text is paired
 * with a filler byte. Value encodes on every set and decodes on every get, turning the text back
 * into T with Convert.ChangeType. EncryptedValue lets the stored string be read or replaced
 * directly.
 */
using System;
using System.Text;
using UnityEngine;

namespace IapExtension
{
	public class EncryptedData<T>
	{
		private string _encryptedValue;

		public EncryptedData()
		{
			this.Value = default(T);
		}

		public EncryptedData(T val)
		{
			this.Value = val;
		}

		public EncryptedData(string encValue, bool used)
		{
			this.EncryptedValue = encValue;
		}

		public T Value
		{
			get
			{
				return this.Decrypt(this._encryptedValue);
			}

			set
			{
				this._encryptedValue = this.Encrypt(value);
			}
		}

		public string EncryptedValue
		{
			get
			{
				return this._encryptedValue;
			}

			set
			{
				// Decoding first makes malformed Base64 throw before the field changes, while
				// conversion failures are only logged.
				this.Decrypt(value);
				this._encryptedValue = value;
			}
		}

		private string Encrypt(T val)
		{
			if (val == null)
			{
				return null;
			}
			string text = val.ToString();
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			byte[] array = new byte[bytes.Length * 2];
			for (int i = 0; i < array.Length; i++)
			{
				if (i % 2 == 1)
				{
					// The mapping wraps modulo 256 and is its own inverse: 53 becomes 75, and 75
					// decodes back to 53.
					array[i] = (byte)(128 - bytes[i / 2]);
				}
				else
				{
					// Even slots are filler taken from the clock and are ignored when decoding.
					array[i] = (byte)(DateTime.Now.Millisecond % 128);
				}
			}
			Array.Clear(bytes, 0, bytes.Length);
			string text2 = Convert.ToBase64String(array);
			Array.Clear(array, 0, array.Length);
			return text2;
		}

		private T Decrypt(string encVal)
		{
			if (string.IsNullOrEmpty(encVal))
			{
				encVal = null;
				return default(T);
			}
			byte[] array = Convert.FromBase64String(encVal);
			encVal = null;
			byte[] array2 = new byte[array.Length / 2];
			for (int i = 0; i < array.Length; i++)
			{
				if (i % 2 == 1)
				{
					array2[i / 2] = (byte)(128 - array[i]);
				}
			}
			Array.Clear(array, 0, array.Length);
			string @string = Encoding.UTF8.GetString(array2);
			Array.Clear(array2, 0, array2.Length);
			T result;
			try
			{
				result = (T)((object)Convert.ChangeType(@string, typeof(T)));
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
				result = default(T);
			}
			return result;
		}
	}
}
