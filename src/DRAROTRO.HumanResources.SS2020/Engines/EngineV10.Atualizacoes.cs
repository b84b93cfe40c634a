/*
 * Writes human resources data through the ERP engine of a given company, which each company-scoped
 * method gets from MotorLE. Prolonged absences are split into absence-register records by walking
 * the absence types in order over a date range. For lay-off or partial percentages those records'
 * Tempo is then rewritten, and 31-day months are trimmed to 30 processed days. Most SQL is built
 * with string formatting, so each text value goes through EscapaSql first. The class also
 * validates absences before saving, stores monthly remuneration differences, runs raw SQL, builds
 * the Social Security file and wraps transactions on the shared Motor engine.
 */
using DRAROTRO.HumanResources.SS2020.Entities;
using RhpBE100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UpgradeHelpers.DB;

namespace DRAROTRO.HumanResources.SS2020.Engines {
    using Microsoft.VisualBasic;
    using StdBE100;
    using StdPlatBS100;
    using ErpBS100;


    public partial class EngineV10 : EngineBase {

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null, which string.Format renders as empty text.
        /// </summary>
        private static string EscapaSql(string valor) {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Maps null or DBNull to the given default and converts anything else. ValidaGravacao
        /// passes MinValue or MaxValue so that a missing date imposes no limit.
        /// </summary>
        private static DateTime DaValorData(object valor, DateTime valorOmissao) {
            if (valor == null || DBNull.Value.Equals(valor))
                return valorOmissao;

            return Convert.ToDateTime(valor);
        }

        /// <summary>
        /// Consumes the absence types in AusenciaFaltas in list order, each taking its NumeroDias
        /// from a moving start date, and inserts records up to DataFinalNova. Days already covered
        /// (earlier absences in the chain or the existing range) are taken off the first types
        /// before anything is inserted.
        /// </summary>
        private void InsereFaltasAusenciaProlongada(ErpBS motor, RhpBEAusenciaProFunc AusenciaProFunc, RhpBEAusenciaProFaltas AusenciaFaltas, RhpBEAusenciaProlongada TipoAusencia, string estabelecimento, DateTime DataFinalNova, bool LayOff, decimal percentagem, bool SubTurnoProporcional, bool SubAlimProporcional) {
            DateTime DataInicioCalculo;
            int NumeroDiasAusencia = 0;

            // With no new end date the existing end is used, so the else branch below runs and the
            // whole absence is generated from DataInicial.
            if (DataFinalNova.IsEmpty()) DataFinalNova = AusenciaProFunc.DataFinal;

            //Pode ser que haja dias prolongados que tenham começado (DataInicial)
            //antes de DataFinal mas que terminem depois de DataFinal
            if (AusenciaProFunc.DataFinal < DataFinalNova) {
                // Extending the absence: generation starts the day after the current end, and the
                // days the current range already covers are counted so they are deducted from the
                // type quotas rather than inserted again.
                DataInicioCalculo = AusenciaProFunc.DataFinal.AddDays(1);
                NumeroDiasAusencia = motor.RecursosHumanos.AusenciasProFunc.CalculaNumeroDiasAusencia(estabelecimento, AusenciaProFunc.DataInicial, AusenciaProFunc.DataFinal, (RhpBETipos.EnuTipoDiasFaltasAusencia)TipoAusencia.TipoDiasAusencia);
            } else {
                DataInicioCalculo = AusenciaProFunc.DataInicial;
                NumeroDiasAusencia = 0;
            }

            DateTime DataProlongadaIterador = DataInicioCalculo;
            int QtdDiasUteis = 0;

            //Dias úteis de ausência anterior:
            if (TipoAusencia.TipoAusencia.InList(RhpBETipos.EnuTipoAusenciaProlongada.eFalta, RhpBETipos.EnuTipoAusenciaProlongada.eLicenseamentoSemRetribuicao) && !AusenciaProFunc.DataReferencia.IsEmpty())
                QtdDiasUteis = DaDiasUtilAusenciaProl(motor, AusenciaProFunc.Funcionario, TipoAusencia.Ausencia, AusenciaProFunc.DataReferencia, AusenciaProFunc.DataInicial);

            // Example: types A with 10 days and B with 20, QtdDiasUteis 15. A is fully consumed
            // (QtdDiasUteis drops to 5, NumDias 0), then B keeps 20 - 5 = 15 days.
            QtdDiasUteis += NumeroDiasAusencia;

            foreach (RhpBEAusenciaProFalta faltaSelecionada in AusenciaFaltas) {
                int NumDias = faltaSelecionada.NumeroDias;

                if (QtdDiasUteis > 0) {
                    //Se Qtd Dias Úteis for maior que a Qtd de Dias da Nova Falta
                    if (QtdDiasUteis > NumDias) {
                        QtdDiasUteis -= NumDias;
                        NumDias = 0;
                    } else {
                        NumDias -= QtdDiasUteis;
                        QtdDiasUteis = 0;
                    }
                }

                //Se ainda tem dias para nova falta:
                if (NumDias > 0) {
                    // Caps the days at the calendar days left, inclusive: an iterator on the 1st
                    // and DataFinalNova on the 10th allow at most 10.
                    NumDias = Math.Min(NumDias, (DataFinalNova - DataProlongadaIterador).Days + 1);

                    DateTime DataFinalFalSelecionada = motor.RecursosHumanos.AusenciasProFunc.CalculaDataFinalAusenciaNumeroDias(estabelecimento,
                                        DataProlongadaIterador, NumDias, (RhpBETipos.EnuTipoDiasFaltasAusencia)TipoAusencia.TipoDiasAusencia);

                    // The end date is computed by the absence's day-counting kind and can land
                    // past DataFinalNova, so it is clamped.
                    if (DataFinalFalSelecionada > DataFinalNova)
                        DataFinalFalSelecionada = DataFinalNova;

                    motor.RecursosHumanos.CadastroFaltas.InsereFaltasAusenciaProlongadaEx(AusenciaProFunc.Funcionario, faltaSelecionada.Falta,
                                                        DataProlongadaIterador, DataFinalFalSelecionada, AusenciaProFunc.ExcluiEstat,
                                                        AusenciaProFunc.ExcluiProc, (RhpBETipos.EnuTipoDiasFaltasAusencia)TipoAusencia.TipoDiasAusencia);

                    // A percentage of 1 leaves records untouched. Otherwise only unprocessed
                    // Origem 11 records in this range are changed, and InvariantInfo keeps a
                    // decimal point in the SQL number.
                    if (percentagem != 1) {
                        if (LayOff)
                            motor.DSO.ExecuteSQL(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, @"UPDATE CadastroFaltas SET Tempo = {0} WHERE Funcionario = '{1}' And Origem = 11 
                                       And Falta = '{2}' And JaProcessado = 0 AND Data BETWEEN '{3}' And '{4}'", percentagem, EscapaSql(AusenciaProFunc.Funcionario), EscapaSql(faltaSelecionada.Falta), DataProlongadaIterador.ToSql(), DataFinalFalSelecionada.ToSql()));

                        if (SubAlimProporcional || SubTurnoProporcional) {
                            // The absence definition decides whether the shift or meal subsidy
                            // absence codes in the same range are also scaled; their Tempo is
                            // multiplied and rounded to 3 decimals.
                            RhpBEFalta FaltaDetalhe = motor.RecursosHumanos.Faltas.Edita(faltaSelecionada.Falta);

                            if (SubTurnoProporcional)
                                if (FaltaDetalhe.DescontaSubsTurno && !string.IsNullOrWhiteSpace(motor.RecursosHumanos.Params.CodFaltaTurno))
                                    motor.DSO.ExecuteSQL(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, @"UPDATE CadastroFaltas SET Tempo = Round(Tempo * {0}, 3) WHERE Funcionario = '{1}' And Origem = 11 
                                                            And Falta = '{2}' And JaProcessado = 0 AND Data BETWEEN '{3}' And '{4}'",
                                                            percentagem, EscapaSql(AusenciaProFunc.Funcionario), EscapaSql(motor.RecursosHumanos.Params.CodFaltaTurno), DataProlongadaIterador.ToSql(), DataFinalFalSelecionada.ToSql()));

                            if (SubAlimProporcional)
                                if (FaltaDetalhe.DescontaSubsAlimentacao && !string.IsNullOrWhiteSpace(motor.RecursosHumanos.Params.CodFaltaAlim))
                                    motor.DSO.ExecuteSQL(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, @"UPDATE CadastroFaltas SET Tempo = Round(Tempo * {0}, 3) WHERE Funcionario = '{1}' And Origem = 11 
                                                            And Falta = '{2}' And JaProcessado = 0 AND Data BETWEEN '{3}' And '{4}'",
                                                            percentagem, EscapaSql(AusenciaProFunc.Funcionario), EscapaSql(motor.RecursosHumanos.Params.CodFaltaAlim), DataProlongadaIterador.ToSql(), DataFinalFalSelecionada.ToSql()));
                        }

                        //Bug 10537: 11.2 Os dias sem desconto da RD Redução Diária de RV (C/SD-RD) são colocados conforme o mês (Mês 30 dias e Fev 28\29 dias)
                        //Alterado o ciclo parar ir até ás datas da falta gerada.
                        //Para cada dia dado no ciclo:
                        //  1. Se é o primeiro dia do mês. Revela maior número de dias final referente ao mês dado.
                        //     1.1 Se o mês possuir 31 dias verifica se o mês possui falta com 30 dias.
                        //         1.1.1 Se possuir altera a falta com 31 do mês para 30.
                        for (DateTime dataDoCiclo = DataProlongadaIterador.FirstDayOfMonth(); dataDoCiclo <= DataFinalFalSelecionada; dataDoCiclo = dataDoCiclo.AddMonths(1)) {
                            // The loop starts at the first day of the iterator's month so partial
                            // months are included. End of month is next month minus one day, e.g.
                            // 2024-01-01 gives 2024-01-31; only 31-day months are checked.
                            DateTime dataFimMesDoCiclo = dataDoCiclo.AddMonths(1).AddDays(-1);
                            if (dataFimMesDoCiclo.Day == 31) {
                                // Reads DiasProcessamentoFixo30 from the employee's period detail
                                // that contains the month end; the date goes as MM-dd-yyyy with
                                // SQL style 110. A value above 30 means the month is not capped,
                                // so it is skipped.
                                StdBELista dataFixa30Lst = motor.Consulta($"SELECT PD.DiasProcessamentoFixo30 FROM Funcionarios F " +
                                    $"INNER JOIN PeriodoDetalhado PD ON F.Periodo = PD.Periodo " +
                                    $"WHERE PD.Ano = {dataDoCiclo.Year} AND F.Codigo = '{EscapaSql(AusenciaProFunc.Funcionario)}' " +
                                    $"AND CONVERT(DATETIME, '{dataFimMesDoCiclo.ToString("MM-dd-yyyy")}',110) " +
                                    $"BETWEEN PD.DataInicio AND PD.DataFim ");

                                if (!dataFixa30Lst.NoFim() && Convert.ToInt32(dataFixa30Lst.Valor(0)) > 30)
                                    continue;

                                // Counts this type's unprocessed Origem 11 records in the month.
                                // When all 31 days are present, the last day is marked ExcluiProc
                                // so only 30 are processed.
                                StdBELista faltasMesLst = motor.Consulta($"SELECT COUNT(*) FROM CadastroFaltas WHERE Funcionario = '{EscapaSql(AusenciaProFunc.Funcionario)}' " +
                                    $"And Origem = 11 And Falta = '{EscapaSql(faltaSelecionada.Falta)}' " +
                                    $"And JaProcessado = 0 AND year(Data) = {dataDoCiclo.Year} And month(Data) = {dataDoCiclo.Month}");
                                if ((int)faltasMesLst.Valor(0) == 31) {
                                    motor.DSO.ExecuteSQL(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, @"UPDATE CadastroFaltas SET ExcluiProc = 1 WHERE Funcionario = '{0}' And Origem = 11 
                                       And Falta = '{1}' And JaProcessado = 0 AND Data = '{2}'", EscapaSql(AusenciaProFunc.Funcionario), EscapaSql(faltaSelecionada.Falta), dataFimMesDoCiclo.ToSql()));
                                }
                            }
                        }
                    }

                    // The next type starts the day after this one ended. Once past DataFinalNova,
                    // any remaining types are ignored.
                    DataProlongadaIterador = DataFinalFalSelecionada.AddDays(1);
                    if (DataProlongadaIterador > DataFinalNova)
                        break;
                }
            }
        }

        /// <summary>
        /// Sums NumDiasAusencia for the same employee, absence and reference date over entries
        /// starting before DataValidacao, giving days earlier absences in the chain already used;
        /// ISNULL makes an empty set return 0.
        /// </summary>
        private int DaDiasUtilAusenciaProl(ErpBS motor, string funcionario, string Ausencia, DateTime DataRef, DateTime DataValidacao) {
            int diasUteis = 0;

            StdBELista diasAusenciaLst = motor.Consulta(string.Format(@"SELECT ISNULL(SUM(NumDiasAusencia),0) NumDiasAusencia FROM   FuncComplementosBaixa 
                                                WHERE  Funcionario='{0}' AND Ausencia = '{1}' 
                                                AND DataReferencia = '{2}' AND DataInicial < '{3}' ",
                                                   EscapaSql(funcionario), EscapaSql(Ausencia), DataRef.ToSql(), DataValidacao.ToSql()));

            if (!diasAusenciaLst.Vazia())
                diasUteis = (int)diasAusenciaLst.Valor(0);
            else
                diasUteis = 0;

            return diasUteis;
        }

        /// <summary>
        /// Throws on the first failed check, in order: existing processing, contract period, then a
        /// vacation overlap that the user may accept.
        /// </summary>
        private void ValidaGravacao(ErpBS motor, RhpBEAusenciaProFunc AusenciaProFunc, bool permiteComProcessamentos, RhpBETipos.EnuTipoAusenciaProlongada tipoAusencia, CreateAbsencesParameters createAbsencesParameters) {
            //Comum
            StdBECampos dataprocessamentoLst = motor.RecursosHumanos.Funcionarios.DaValorAtributos(AusenciaProFunc.Funcionario, "DataUltProcessamento", "DataAdmissao", "DataDemissao");

            if (!permiteComProcessamentos) {
                // A missing last processing date becomes MinValue and never blocks.
                if (DaValorData(dataprocessamentoLst["DataUltProcessamento"].Valor, DateTime.MinValue) > AusenciaProFunc.DataInicial) {
                    throw new Exception("Já existem processamentos no período da ausência.");
                }
            }

            DateTime dtaAdmissao = DaValorData(dataprocessamentoLst["DataAdmissao"].Valor, DateTime.MinValue);
            // A missing dismissal date becomes MaxValue, leaving the contract open-ended.
            DateTime dtaDemissao = DaValorData(dataprocessamentoLst["DataDemissao"].Valor, DateTime.MaxValue);
            if (AusenciaProFunc.DataInicial < dtaAdmissao || AusenciaProFunc.DataFinal > dtaDemissao) {
                throw new Exception("A ausência não se encontra no período contratual do funcionário. Verifique as data de admissão e demissão.");
            }

            // Vacation-type absences skip the overlap check against booked vacation days.
            if (tipoAusencia != RhpBETipos.EnuTipoAusenciaProlongada.eGozoFerias) {
                //Bug 10086: 11.1 Do not allow vacation day conflicting with other  absence entries . ok
                string sql = string.Format("SELECT COUNT(*) FROM Ferias WHERE Funcionario = '{0}' AND DataFeria BETWEEN '{1}' AND '{2}'", EscapaSql(AusenciaProFunc.Funcionario), AusenciaProFunc.DataInicial.ToSql(), AusenciaProFunc.DataFinal.ToSql());
                if ((int)motor.DaValorUnico(sql) > 0) {
                    string msgPergunta = string.Format("O funcionário {0} na empresa {1} tem férias marcadas no período da ausência.\n" +
                        "Deseja continuar?", AusenciaProFunc.Funcionario, motor.Contexto.CodEmp);

                    // Modal prompt owned by the parameters window; any answer other than OK aborts
                    // with an exception.
                    if (System.Windows.Forms.MessageBox.Show(createAbsencesParameters.Window, msgPergunta, "Confirmação", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK) {
                        throw new Exception("Existem férias marcadas no período da ausência.");
                    }
                }
            }
        }
        /// <summary>
        /// Runs the given SQL as-is on the company's engine, with no result returned.
        /// </summary>
        public override void UpdateData(Company company, string query) {
            ErpBS motor = MotorLE(company.Codigo);

            motor.DSO.ExecuteSQL(query);
        }

        /// <summary>
        /// Stores the difference between the line's new and current value as a one-off monthly
        /// change for that employee, year and month.
        /// </summary>
        public override void CreateMonthlyChange(Company company, CreateMonthlyChangesParameters parameters) {
            string remuneracao = parameters.Remuneracao;
            ErpBS motor = MotorLE(company.Codigo);
            RhpBEParametros parametros = motor.RecursosHumanos.Params;

            // Base salary, seniority, retroactive and shift subsidy codes are rejected, compared
            // case-insensitively.
            if (string.Equals(parametros.CodVencimento, remuneracao, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(parametros.CodDiuturnidade, remuneracao, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(parametros.RetroactivosAnoAnt, remuneracao, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(parametros.RetroactivosSujIRS, remuneracao, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(parametros.RetroactivosNaoSujIRS, remuneracao, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(parametros.CodSubsTurno, remuneracao, StringComparison.OrdinalIgnoreCase)) {
                throw new System.InvalidOperationException("A remuneração é inválida para utilização nas alterações mensais.");
            }

            // Example: NovoValor 1200.50 and ValorAtual 1150 give a stored difference of 50.50.
            double valorDif = Extensions.Arredonda(parameters.Linha.NovoValor - parameters.Linha.ValorAtual, 2);
            RhpBEAltMensaisRemuneracao aux = null;

            // For an existing line: an unchanged value returns, a processed line (NumProc > 0)
            // throws, and a zero difference removes it. Otherwise the loaded line is edited below.
            if (parameters.UpdateExists) {
                object existeLin = motor.DaValorUnico(string.Format(
                    @"SELECT TOP 1 IDLinha FROM AltMesRemuneracoes where Funcionario = '{0}' AND Ano = {1} and Mes = {2} AND Remuneracao = '{3}'",
                    EscapaSql(parameters.Linha.Funcionario), parameters.Linha.AnoRef, parameters.Linha.PeriodoRef, EscapaSql(parameters.Remuneracao)));

                // Any result other than a Guid leaves aux null, so a new line is created.
                if (existeLin is Guid) {
                    aux = motor.RecursosHumanos.AltMensaisRemuneracoes.Edita(((Guid)existeLin).ToString());

                    if (aux != null) {
                        if (Math.Abs(aux.Valor - valorDif) < double.Epsilon) {
                            // Não houve alterações no valor. Não precisa guardar.
                            return;
                        }

                        if (aux.NumProc > 0) {
                            throw new Exception(string.Format("{0}: - A remuneração já existe no mês e já se encontra processada para o funcionário {1}", company.Codigo, parameters.Linha.Funcionario));
                        }

                        if (Math.Abs(valorDif) < double.Epsilon) {
                            //Valor=0: Apaga a valor que já exsite
                            motor.RecursosHumanos.AltMensaisRemuneracoes.Remove(aux.IDLinha);
                            return;
                        }
                    }
                }
            }

            // A zero difference with no existing line needs no write.
            if (Math.Abs(valorDif) < double.Epsilon) {
                // Decidiu apagar mas na DB não existe. Não faz nada.
                return;
            }

            if (aux == null) {
                // A new line takes the employee's Periodo attribute.
                string per = Convert.ToString(motor.RecursosHumanos.Funcionarios.DaValorAtributo(parameters.Linha.Funcionario, "Periodo"));

                aux = new RhpBEAltMensaisRemuneracao() {
                    EmModoEdicao = false,
                    Funcionario = parameters.Linha.Funcionario,
                    Mes = (byte)parameters.Linha.PeriodoRef,
                    Periodo = per,
                    Ano = parameters.Linha.AnoRef,
                    Remuneracao = parameters.Remuneracao,
                    TipoVencimento = (byte)RhpBETipos.EnuVencimento.tvVencimentoPontual,
                    IDLinha = Guid.NewGuid().ToString(),
                    Quantidade = 1,
                    ValorUnitario = valorDif,
                    Valor = valorDif,
                    Moeda = "EUR"
                };
            } else {
                // Edit mode makes Actualiza update the existing line instead of inserting.
                aux.EmModoEdicao = true;
                aux.Quantidade = 1;
                aux.Valor = valorDif;
                aux.ValorUnitario = valorDif;
            }

            motor.RecursosHumanos.AltMensaisRemuneracoes.Actualiza(aux);
        }

        /// <summary>
        /// Runs the SQL on the company database through a command set up by DbConnectionHelper and
        /// TransactionManager, returning the affected row count.
        /// </summary>
        public override int UpdateDataEx(Company company, string query) {
            ErpBS motor = MotorLE(company.Codigo);

            using (System.Data.Common.DbCommand command = motor.DSO.BDAPL.CreateCommand()) {
                DbConnectionHelper.ResetCommandTimeOut(command);
                command.CommandText = query;
                TransactionManager.SetCommandTransaction(command);

                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// When not appending, folderOrFile is a folder and the file name is the first 9 characters
        /// of the company IFNIF plus the two-digit month, e.g. month 3 gives the NIF followed by
        /// 03.TXT; IFNIF must have at least 9 characters. When appending, the path is used as the
        /// file.
        /// </summary>
        public override bool GerarDrEmpresa(LinhaGerarDR parameters, int Ano, int Mes, bool appendToFile, string folderOrFile, out string avisos) {
            ErpBS motor = MotorLE(parameters.Company.Codigo);

            if (!appendToFile)
                folderOrFile = Path.Combine(folderOrFile, string.Concat(motor.Contexto.IFNIF.Substring(0, 9), Mes.ToString("00"), ".TXT"));

            List<RhpBEErroAlertaSS> errosAvisos = new List<RhpBEErroAlertaSS>();
            double valorDevido = 0d, valorContribuicao = 0d;
            int totalTrabalhadores = 0;
            motor.RecursosHumanos.ProcessamentoSegSocial.GerarMagneticoPT(folderOrFile, (short)Ano, (byte)Mes, errosAvisos, ref valorDevido, ref valorContribuicao, ref totalTrabalhadores, appendToFile);
            avisos = string.Empty;

            // The totals are discarded; each warning becomes one line of description with its line
            // detail in parentheses, and the method returns true whenever generation does not
            // throw.
            foreach (RhpBEErroAlertaSS item in errosAvisos) {
                avisos += item.Descricao + "( " + item.DescricaoLinha + ")\r\n";
            }
            return true;
        }

        /// <summary>
        /// The three transaction methods act on the shared Motor engine, not the per-company
        /// MotorLE ones, and are meant to bracket other calls with begin then commit or rollback.
        /// </summary>
        public override void BeginTransaction() {
            Motor.IniciaTransaccao();
        }

        public override void RollBackTransaction() {
            Motor.DesfazTransaccao();
        }

        public override void CommitTransaction() {
            Motor.TerminaTransaccao();
        }

        /// <summary>
        /// Both the public and the regional public environment types count as public sector.
        /// </summary>
        public override bool IsPublicSector() {
            if (Plataforma.Contexto.TipoAmbiente == StdBE100.StdBETipos.EnumTipoAmbiente.ePublico ||
                Plataforma.Contexto.TipoAmbiente == StdBE100.StdBETipos.EnumTipoAmbiente.ePublicoRegional) {
                return true;
            }

            return false;
        }
    }
}
