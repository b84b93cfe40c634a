// Stand-in for the DRAROTRO ERP platform (StdBE100): tipos, listas de consulta e campos de utilizador.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace StdBE100
{
    public class StdBETipos
    {
        public enum EnumTipoPlataforma { tpEmpresarial = 0, tpProfissional = 1 }

        public enum EnumTipoAmbiente { ePrivado = 0, ePublico = 1, ePublicoRegional = 2 }

        public enum EnumEstadoRegisto { erInserido, erAlterado }
    }

    // Resultado de uma consulta; fica no primeiro registo.
    public class StdBELista
    {
        private readonly DataTable tabela;
        private int posicao;

        internal StdBELista(DataTable tabela)
        {
            this.tabela = tabela;
        }

        public bool NoFim() => posicao >= tabela.Rows.Count;

        public bool Vazia() => tabela.Rows.Count == 0;

        public void Seguinte() => posicao++;

        public dynamic Valor(object indice) => indice is int coluna ? Registo[coluna] : Registo[Convert.ToString(indice)];

        public T DaValor<T>(int indice) => (T)Registo[indice];

        private DataRow Registo => NoFim() ? throw new InvalidOperationException("A lista não tem registo corrente.") : tabela.Rows[posicao];
    }

    public class StdBECampo
    {
        internal string Nome { get; set; }

        public object Valor { get; set; }
    }

    public class StdBECampos
    {
        private readonly List<StdBECampo> campos = new List<StdBECampo>();

        public StdBECampo this[string nome] => campos.FirstOrDefault(c => string.Equals(c.Nome, nome, StringComparison.OrdinalIgnoreCase));

        public bool Existe(string nome) => this[nome] != null;

        public void RemoveTodos() => campos.Clear();

        internal void Adiciona(string nome, object valor) => campos.Add(new StdBECampo { Nome = nome, Valor = valor });

        internal StdBECampos Copia()
        {
            var copia = new StdBECampos();
            campos.ForEach(c => copia.Adiciona(c.Nome, c.Valor));
            return copia;
        }
    }

    public class StdBETransaccao
    {
    }

    public class StdBELoginDrarotro
    {
        public string Utilizador { get; set; }

        public string Password { get; set; }
    }
}
